namespace EVRALIX.Controls.GridView
{
    /// <summary>
    /// What a grid context item stands for. Names that the view settings spell differently share one value.
    /// </summary>
    public enum ContextItemType
    {
        Property,
        Attribute,
        Classification,
        Column,
        Command,
        Content,
        CurrentItemProperty,
        RequiredProperty,
        Definite,
        Definition,
        Filename,
        FixedValue,
        Function,
        Generic,
        Label,
        Object,
        Test,
        Text,
        Value,
        EDITABLE,
        READ_ONLY,
        Attr = Attribute,
        Class = Classification,
        GridColumn = Column
    }
}
