/*
 * Shows a read-only two-column grid of attributes, listing each attribute's template name beside
 * its value, sorted by name. Assigning Attributes clears the rows, refills them with a placeholder
 * for empty values and sorts them with RowSorter on column 0. SetupColumns builds both columns and
 * the default styles, and EndInit runs it only when no name column exists yet; the Attributes
 * setter adds two cells per row, so it depends on those columns being in place. FontSize rescales
 * the grid, cell and header fonts together and resizes the row template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Draw;

namespace DesignViewer.DesignProperties
{
	public class AttributesTable : EVRALIX.Controls.StyledGrid, ISupportInitialize
	{
		private DataGridViewTextBoxColumn nameColumn;
		private DataGridViewTextBoxColumn valueColumn;

		private List<EVRALIX.Project.Types.Attr> attributes;
		[System.ComponentModel.Browsable(false)]
		public List<EVRALIX.Project.Types.Attr> Attributes
		{
			get { return attributes; }
			set
			{
				// The list is kept as given; rows are rebuilt from it on every assignment, and a
				// null list leaves the grid empty.
				attributes = value;
				Rows.Clear();
				if (attributes != null)
				{
					foreach (EVRALIX.Project.Types.Attr attr in attributes)
					{
						string displayValue = attr.Value;
						if (string.IsNullOrEmpty(displayValue) || displayValue == null)
							displayValue = "(blank)";
						// Cells go in column order, so the template name lands in column 0 and
						// the attribute value in column 1.
						Rows.Add(new object[] { attr.Template.Name, displayValue });
					}
					// Sorting with a custom comparer orders rows by column 0, which holds the
					// template name.
					Sort(new RowSorter());
				}
			}
		}
		/// <summary>
		/// Orders rows by the text of their first cell, with a null cell counting as an empty
		/// string, so "Color" sorts before "Width".
		/// </summary>
		private class RowSorter : IComparer
		{
			public int Compare(Object x, Object y)
			{
				DataGridViewRow xRow = x as DataGridViewRow;
				DataGridViewRow yRow = y as DataGridViewRow;

				// When x is not a row, the pair counts as equal; when only y is not a row, x sorts
				// first.
				if (xRow == null)
					return 0;

				if (yRow == null)
					return -1;

				string xValue = string.Empty;
				string yValue = string.Empty;

				if (xRow.Cells[0].Value != null)
					xValue = xRow.Cells[0].Value.ToString();

				if (yRow.Cells[0].Value != null)
					yValue = yRow.Cells[0].Value.ToString();

				return xValue.CompareTo(yValue);
			}
		}
		[System.ComponentModel.DefaultValue(8.25f)]
		[System.ComponentModel.Description("The font size used for scaling the font and title bar text.")]
		public float FontSize
		{
			get
			{
				return this.Font.Size;
			}
			set
			{
				SuspendLayout();
				if (Font != null)
				{
					// The grid font keeps its name but takes the default style, while the header
					// font below keeps its style.
					this.Font = new Font(this.Font.Name, value);
				}
				if (DefaultCellStyle != null)
				{
					if (DefaultCellStyle.Font != null)
						DefaultCellStyle.Font = new Font(DefaultCellStyle.Font.Name, value);
					else
						DefaultCellStyle.Font = new Font("Arial", value);
					// Row height follows the cell font plus 4 pixels, so a font 29 pixels high
					// gives rows 33 pixels high.
					RowTemplate.Height = DefaultCellStyle.Font.Height + 4;
				}
				if (ColumnHeadersDefaultCellStyle != null)
				{
					if (ColumnHeadersDefaultCellStyle.Font != null)
						ColumnHeadersDefaultCellStyle.Font = new Font(ColumnHeadersDefaultCellStyle.Font.Name, value, ColumnHeadersDefaultCellStyle.Font.Style);
					else
						ColumnHeadersDefaultCellStyle.Font = new Font("Arial", value);
				}
				// Passing false applies the queued changes without forcing an immediate layout
				// pass.
				ResumeLayout(false);
			}
		}
		void System.ComponentModel.ISupportInitialize.BeginInit()
		{ }

		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			// Columns are built once; if a name column was already assigned before EndInit, the
			// built-in columns and styles are skipped.
			if (nameColumn == null)
				SetupColumns();
		}

		private void ResetFontSize()
		{
			// Goes through the FontSize setter, so the cell fonts, header fonts and row height all
			// change to 18 points together.
			this.FontSize = 18;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewTextBoxColumn NameColumn
		{
			get { return nameColumn; }
			set { nameColumn = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridViewTextBoxColumn ValueColumn
		{
			get { return valueColumn; }
			set { valueColumn = value; }
		}
		void SetupColumns()
		{
			nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();

			ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			ColumnHeadersDefaultCellStyle.Padding = new Padding(1, 1, 1, 1);
			ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 18, System.Drawing.FontStyle.Regular);

			nameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			nameColumn.HeaderText = "Name";
			nameColumn.Name = "Name";
			nameColumn.ReadOnly = true;

			valueColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			valueColumn.HeaderText = "Value";
			valueColumn.Name = "Value";
			valueColumn.ReadOnly = true;

			// Clearing first ensures the grid holds exactly these two columns in name-then-value
			// order, which the row cells and RowSorter's column 0 rely on.
			this.Columns.Clear();
			this.Columns.Add(nameColumn);
			this.Columns.Add(valueColumn);

			DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 18);
			DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			DefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
			DefaultCellStyle.SelectionForeColor = EVRALIX.Draw.Colors.Black.ToColor();
			DefaultCellStyle.BackColor = System.Drawing.Color.White;
			DefaultCellStyle.WrapMode = DataGridViewTriState.False;
		}

		public AttributesTable() : base()
		{
			AutoGenerateColumns = true;
			AllowUserToAddRows = false;
			AllowUserToResizeColumns = true;
			ReadOnly = true;
			EditMode = DataGridViewEditMode.EditOnKeystroke;
			{
				ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
				AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllHeaders;
				SelectionMode = DataGridViewSelectionMode.FullRowSelect;
				EnableHeadersVisualStyles = false;
			}
		}
	}
}
