/*
 * Keeps a fixed-length list of recent file paths, stores each as a numbered string value in a
 * current-user registry key nested company, product, type, and mirrors the list into a menu item
 * collection. FillRecentFileList loads each slot from the registry, keeps entries whose RecentFile
 * reports Exists, and rebuilds the menu. UpdateRecentFileList moves a path to the front, trims or
 * pads the list to RecentFileCount, rebuilds the menu and writes every slot back. A menu click
 * opens the file through the supplied callback if it is still on disk. Otherwise it drops the
 * entry and rewrites the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace EVRALIX.Utility
{
	public class RecentFileHandler2
	{
		public delegate void OpenFileDelegate(string path);

		public int RecentFileCount
		{
			get;
			private set;
		}

		public List<RecentFile> RecentProjectFiles
		{
			get;
			private set;
		}

		public string CompanyKeyName
		{
			get;
			private set;
		}

		public string ProductKeyName
		{
			get;
			private set;
		}

		public string RecentFileTypeKeyName
		{
			get;
			private set;
		}

		public RadItemOwnerCollection DropDownItems
		{
			get;
			private set;
		}

		public string RecentFileValueName
		{
			get;
			private set;
		}

		/// <summary>
		/// Owner-supplied callback, called only from a menu click with a path that File.Exists has
		/// just confirmed.
		/// </summary>
		private RecentFileHandler2.OpenFileDelegate OpenFile;

		public RecentFileHandler2(string companyKeyName, string productKeyName, string recentFileTypeKeyName, int recentFileCount, RadItemOwnerCollection dropDownItems, RecentFileHandler2.OpenFileDelegate openFile)
		{
			this.RecentProjectFiles = new List<RecentFile>();
			this.OpenFile = openFile;
			this.RecentFileCount = recentFileCount;
			this.ProductKeyName = productKeyName;
			this.CompanyKeyName = companyKeyName;
			this.DropDownItems = dropDownItems;
			this.RecentFileTypeKeyName = recentFileTypeKeyName;
			// This constructor defaults the prefix, so slots are stored as RecentFile_1,
			// RecentFile_2 and so on.
			this.RecentFileValueName = "RecentFile_";
		}

		public RecentFileHandler2(string companyKeyName, string productKeyName, string recentFileTypeKeyName, string recentFileValueName, int recentFileCount, RadItemOwnerCollection dropDownItems, RecentFileHandler2.OpenFileDelegate openFile)
		{
			this.RecentProjectFiles = new List<RecentFile>();
			this.OpenFile = openFile;
			this.RecentFileValueName = recentFileValueName;
			this.RecentFileTypeKeyName = recentFileTypeKeyName;
			this.CompanyKeyName = companyKeyName;
			this.DropDownItems = dropDownItems;
			this.RecentFileCount = recentFileCount;
			this.ProductKeyName = productKeyName;
		}

		/// <summary>
		/// CreateSubKey opens a key or creates it, so the whole key chain exists even on first use.
		/// Keys are closed innermost first.
		/// </summary>
		private void WriteKey(string ValueName, string Value)
		{
			RegistryKey companyKey = Registry.CurrentUser.CreateSubKey(this.CompanyKeyName);
			RegistryKey productKey = companyKey.CreateSubKey(this.ProductKeyName);
			RegistryKey recentFilesKey = productKey.CreateSubKey(this.RecentFileTypeKeyName);
			recentFilesKey.SetValue(ValueName, Value, RegistryValueKind.String);
			recentFilesKey.Close();
			productKey.Close();
			companyKey.Close();
		}

		/// <summary>
		/// A missing value is returned as empty and also stored as empty, so a read creates any
		/// blank slot it touches.
		/// </summary>
		private string ReadKey(string ValueName)
		{
			RegistryKey companyKey = Registry.CurrentUser.CreateSubKey(this.CompanyKeyName);
			RegistryKey productKey = companyKey.CreateSubKey(this.ProductKeyName);
			RegistryKey recentFilesKey = productKey.CreateSubKey(this.RecentFileTypeKeyName);
			object value = recentFilesKey.GetValue(ValueName);
			if (value == null)
			{
				value = string.Empty;
				recentFilesKey.SetValue(ValueName, string.Empty);
			}
			recentFilesKey.Close();
			productKey.Close();
			companyKey.Close();
			return (string)value;
		}

		public void FillRecentFileList()
		{
			this.RecentProjectFiles.Clear();

			int slot = 0;
			while (slot < this.RecentFileCount)
			{
				// Each slot is read twice, once for the Exists check and once for the entry that
				// is kept. Skipped slots leave no gap, so later entries move up in the list.
				if (new RecentFile(this.ReadKey(this.RecentFileValueName + (slot + 1).ToString())).Exists)
				{
					this.RecentProjectFiles.Add(new RecentFile(this.ReadKey(this.RecentFileValueName + (slot + 1).ToString())));
				}
				slot++;
			}
			this.CreateRecentFileList();
		}

		public void UpdateRecentFileList()
		{
			this.UpdateRecentFileList(string.Empty);
		}

		public void UpdateRecentFileList(string filename)
		{
			if (!string.IsNullOrEmpty(filename))
			{
				this.RecentProjectFiles.Insert(0, new RecentFile(filename));
			}
			// At most one later entry with the same path as the front entry is removed, using a
			// case-sensitive ordinal compare. For example, with a count of 3 and the list [a,b,c],
			// inserting b gives [b,a,b,c], then [b,a,c].
			int i = 1;
			while (i < this.RecentProjectFiles.Count)
			{
				if (this.RecentProjectFiles[i].Path.Equals(this.RecentProjectFiles[0].Path))
				{
					this.RecentProjectFiles.RemoveAt(i);
					break;
				}
				i++;
			}
			// The list is trimmed and then padded with empty entries so it is exactly
			// RecentFileCount long. Every slot is then written, which clears stale registry
			// values.
			while (this.RecentProjectFiles.Count > this.RecentFileCount)
			{
				this.RecentProjectFiles.RemoveAt(this.RecentProjectFiles.Count - 1);
			}
			while (this.RecentProjectFiles.Count < this.RecentFileCount)
			{
				this.RecentProjectFiles.Add(new RecentFile(string.Empty));
			}
			this.CreateRecentFileList();
			int j = 0;
			while (j < this.RecentProjectFiles.Count)
			{
				if (this.RecentProjectFiles[j].Path.Trim().Length > 0)
				{
					this.WriteKey(this.RecentFileValueName + (j + 1).ToString(), this.RecentProjectFiles[j].Path);
				}
				else
				{
					this.WriteKey(this.RecentFileValueName + (j + 1).ToString(), string.Empty);
				}
				j++;
			}
		}

		public void CreateRecentFileList()
		{
			// Handlers are detached before Clear so the removed items no longer call this handler.
			for (int i = this.DropDownItems.Count - 1; i >= 0; i--)
			{
				this.DropDownItems[i].Click -= this.fileItem_Click;
			}

			this.DropDownItems.Clear();

			int fileCount = this.RecentProjectFiles.Count;
			int j = 0;
			while (j < fileCount)
			{
				if (this.RecentProjectFiles[j].Path.Trim().Length > 0)
				{
					// The caption is "&", then the list index plus one, a space and the formatted
					// path. fileItem_Click parses that number back, so changing this format breaks
					// the click lookup.
					RadMenuItem radMenuItem = new RadMenuItem("&" + (j + 1).ToString() + " " + this.RecentProjectFiles[j].FormattedPath);
					radMenuItem.Tag = this.RecentProjectFiles[j].Path;
					radMenuItem.Click += this.fileItem_Click;
					this.DropDownItems.Add(radMenuItem);
				}
				j++;
			}
		}

		private void fileItem_Click(object sender, EventArgs e)
		{
			// The menu number is read back from the caption, which the builder writes as "&" plus
			// the 1-based slot followed by a space; every digit before that space is read.
			string text = ((RadMenuItem)sender).Text;
			int i = int.Parse(text.Substring(1, text.IndexOf(' ') - 1)) - 1;
			RecentFile value = this.RecentProjectFiles[i];
			if (File.Exists(value.Path))
			{
				this.OpenFile(value.Path);
				return;
			}
			// The missing file is dropped, and the parameterless update pads the list back to full
			// length and rewrites every registry slot.
			this.RecentProjectFiles.RemoveAt(i);
			this.UpdateRecentFileList();
		}
	}
}
