namespace EVRALIX.Controls.GridView
{
    /// <summary>
    /// The kind of value a grid column holds, which picks its editor. Names that the view settings spell
    /// differently share one value.
    /// </summary>
    public enum GridDataType
    {
        String,
        Bool,
        Int,
        Float,
        Decimal,
        Enum,
        Date,
        Time,
        Unit,
        List,
        Selector,
        ComboBox,
        Color,
        Point,
        Size,
        Scientific,
        Object,
        ObjectWithValuesAndStrings,
        OblectWithValues,
        GD_COLLAPSIBLE,
        GD_LINE,
        Test,
        STRING = String,
        _string = String,
        Text = String,
        Boolean = Bool,
        BOOLEAN = Bool,
        Integer = Int,
        Number = Int,
        Double = Float,
        Enumeration = Enum,
        COMBOBOX = ComboBox,
        Dropdown = ComboBox
    }
}
