/*
 * Byte kinds of redlined entity, numbered consecutively 0x00 to 0x12 (0 to 18); there is no access
 * modifier, so the enum is internal.
 */
using System.Windows.Forms;
using Telerik.WinControls.UI;
using EVRALIX.Projects;
using Telerik.WinControls;

namespace EVRALIX.Redlining
{
	enum RedlineEntityType : byte
	{
		/// <summary>
		/// Unknown is zero, so default(RedlineEntityType) is Unknown.
		/// </summary>
		Unknown = 0x00,
		Design = 0x01,
		Item = 0x02,
		ItemObject = 0x03,
		IoObject = 0x04,
		Annotation = 0x05,
		Function = 0x06,
		FailureMode = 0x07,
		Test = 0x08,
		TestGroup = 0x09,
		FaultTemplate = 0x0A,
		Net = 0x0B,
		Port = 0x0C,
		Symbol = 0x0D,
		AttributeValue = 0x0E,
		AttributeDefinition = 0x0F,
		DesignComments = 0x10,
		Module = 0x11,
		State = 0x12
	}
}
