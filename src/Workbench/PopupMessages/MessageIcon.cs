/*
 * Lists the icons a popup message can show, each tagged with a stored key (StringValue), a display
 * label (DisplayValue) and a position in MessageImages.Icons (Index), where -1 means no image is
 * loaded for it. Values fall in numbered bands with gaps, aliases reuse existing values, and the
 * TypeConverter attribute routes TypeDescriptor-based conversion through EnumValueConverter.
 */
namespace EVRALIX.Workbench.PopupMessages
{
    using System;

    using EVRALIX.Enums;

    [System.ComponentModel.TypeConverter(typeof(EnumValueConverter))]
    public enum MessageIcon
    {
        /// <summary>
        /// None is the zero value, so a default or uninitialized MessageIcon field is None, which
        /// has no image.
        /// </summary>
        [StringValue("None"), DisplayValue("None"), Index(-1)]
        None = 0,
        [StringValue("Custom"), DisplayValue("Custom Icon"), Index(-1)]
        Custom = 1,
        [StringValue("Information"), DisplayValue("Information Icon"), Index(0)]
        Information = 2,
        [StringValue("Important"), DisplayValue("Important Icon"), Index(1)]
        Important = 3,
        [StringValue("Error"), DisplayValue("Error Icon"), Index(2)]
        Error = 4,
        [StringValue("Caution"), DisplayValue("Caution"), Index(3)]
        Caution = 5,

        [StringValue("Repair"), DisplayValue("Repair Icon"), Index(4)]
        Repair = 20,
        [StringValue("Gear"), DisplayValue("Gear Icon"), Index(5)]
        Gear = 21,
        /// <summary>
        /// Index does not follow the numeric value: Check (22) and Cancel (23) take positions 17
        /// and 18, after the hazard band's 6 to 16, matching the last two images MessageImages
        /// adds.
        /// </summary>
        [StringValue("Check"), DisplayValue("Check Icon"), Index(17)]
        Check = 22,
        [StringValue("Cancel"), DisplayValue("Cancel Icon"), Index(18)]
        Cancel = 23,

        /// <summary>
        /// The hazard band runs 100 to 110 with consecutive Index values 6 to 16, so Laser (108)
        /// uses position 14, the fifteenth image added.
        /// </summary>
        [StringValue("ElectricalShock"), DisplayValue("Electrical Shock Icon"), Index(6)]
        ElectricalShock = 100,
        [StringValue("ElectricalDanger"), DisplayValue("Electrical Danger Icon"), Index(7)]
        ElectricalDanger = 101,
        [StringValue("Irritant"), DisplayValue("Irritant Icon"), Index(8)]
        Irritant = 102,
        [StringValue("CorrosionHazard"), DisplayValue("Corrosion Hazard Icon"), Index(9)]
        CorrosionHazard = 103,
        [StringValue("CrushingHazard"), DisplayValue("Crushing Hazard Icon"), Index(10)]
        CrushingHazard = 104,
        [StringValue("HotSurface"), DisplayValue("Hot Surface Icon"), Index(11)]
        HotSurface = 105,
        [StringValue("Flammable"), DisplayValue("Flammable Icon"), Index(12)]
        Flammable = 106,
        [StringValue("IonizingRadiation"), DisplayValue("Ionizing Radiation Icon"), Index(13)]
        IonizingRadiation = 107,
        [StringValue("Laser"), DisplayValue("Laser Icon"), Index(14)]
        Laser = 108,
        [StringValue("Toxic"), DisplayValue("Toxic Icon"), Index(15)]
        Toxic = 109,
        [StringValue("Biohazard"), DisplayValue("Biohazard Icon"), Index(16)]
        Biohazard = 110,

        /// <summary>
        /// Info, Cog and Accept have the same underlying values as Information, Gear and Check, so
        /// they cannot be told apart at runtime. They repeat their targets' attributes, so the
        /// strings and index are the same whichever name the value resolves to. A stored key "Info"
        /// matches nothing in MessageIconClass.Parse, because only "Information" is stored.
        /// </summary>
        [StringValue("Information"), DisplayValue("Information Icon"), Index(0)]
        Info = Information,
        [StringValue("Gear"), DisplayValue("Gear Icon"), Index(5)]
        Cog = Gear,
        [StringValue("Check"), DisplayValue("Check Icon"), Index(17)]
        Accept = Check,

        // Icons the message view settings list that have no image here: a band of their own.
        [StringValue("Add"), DisplayValue("Add Icon"), Index(-1)]
        Add = 200,
        [StringValue("Agent"), DisplayValue("Agent Icon"), Index(-1)]
        Agent = 201,
        [StringValue("Camera"), DisplayValue("Camera Icon"), Index(-1)]
        Camera = 202,
        [StringValue("Delete"), DisplayValue("Delete Icon"), Index(-1)]
        Delete = 203,
        [StringValue("Edit"), DisplayValue("Edit Icon"), Index(-1)]
        Edit = 204,
        [StringValue("Folder"), DisplayValue("Folder Icon"), Index(-1)]
        Folder = 205,
        [StringValue("Go"), DisplayValue("Go Icon"), Index(-1)]
        Go = 206,
        [StringValue("Help"), DisplayValue("Help Icon"), Index(-1)]
        Help = 207,
        [StringValue("Lightbulb"), DisplayValue("Lightbulb Icon"), Index(-1)]
        Lightbulb = 208,
        [StringValue("Misc"), DisplayValue("Misc Icon"), Index(-1)]
        Misc = 209,
        [StringValue("Network"), DisplayValue("Network Icon"), Index(-1)]
        Network = 210,
        [StringValue("Question"), DisplayValue("Question Icon"), Index(-1)]
        Question = 211,
        [StringValue("Table"), DisplayValue("Table Icon"), Index(-1)]
        Table = 212,
        [StringValue("New"), DisplayValue("New Icon"), Index(-1)]
        New = 213,
        /// <summary>
        /// Add through TraceForward take the consecutive values 200 to 214, with stored keys equal
        /// to their names. A new member here needs Index -1 unless MessageImages also gains an
        /// image at that position.
        /// </summary>
        [StringValue("TraceForward"), DisplayValue("TraceForward Icon"), Index(-1)]
        TraceForward = 214,
    }
}
