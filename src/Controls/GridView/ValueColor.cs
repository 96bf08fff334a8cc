/*
 * Holds a color together with a value; only the constructor sets the two.
 */
using System.Drawing;

namespace EVRALIX.Controls.GridView
{
	public class ValueColor
	{
		public Color Color { get; private set; }
		public object Value { get; private set; }

		public ValueColor(Color color, object value)
		{
			Color = color;
			Value = value;
		}
	}
}
