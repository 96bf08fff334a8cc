/*
 * Wraps one directory on disk with its parent folder, an arbitrary parent node object, a cached
 * hash of its name and two collections for child folders and files. Rename and CopyFrom replace
 * the wrapped DirectoryInfo and recompute the hash, so DirectoryHash follows the current name.
 * TryValidate deletes the directory with all its contents.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EVRALIX.Collections.SelectedObjects
{
  public class FolderObject
  {
    private DirectoryInfo _directoryInfo;
    private int _directoryHashCode;
    private FolderObject _parentFolder;

    public string DirectoryName
    {
      get
      {
        return _directoryInfo.Name;
      }
    }

    public string FullPath
    {
      get
      {
        return _directoryInfo.FullName;
      }
    }

    /// <summary>
    /// Same contract as the file rename. A name equal to the current one, ignoring case, returns
    /// false untouched, and a failed move is reported in a message box and returns false.
    /// </summary>
    public bool Rename( IWin32Window owner, string newName )
    {
      bool unchanged = _directoryInfo.Name.EqualsIgnoreCase( newName );

      if ( unchanged )
      {
        return false;
      }

      string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_directoryInfo.FullName), newName);
      bool renamed = false;
      try
      {
        Directory.Move( _directoryInfo.FullName, newPath );
        _directoryInfo = new DirectoryInfo(newPath);
        _directoryHashCode = _directoryInfo.Name.CalculateHashCode();
        return true;
      }
      catch ( System.Exception e )
      {
        string caption = global::StringResolver.GetString(107704);
        string message = e.ToFormattedString();
        MessageBox.Show( owner, message, caption, MessageBoxButtons.OK, (MessageBoxIcon)global::ResourceArrays.GetInt32Element(63) );
      }
      return renamed;
    }

    public int DirectoryHash
    {
      get
      {
        return _directoryHashCode;
      }
    }

    public FolderObjectCollection Folders
    {
      get;
      private set;
    }

    public FileObjectCollection Files
    {
      get;
      private set;
    }

    public FolderObject ParentFolder
    {
      get
      {
        return _parentFolder;
      }
    }

    public string RootDirectory
    {
      // GetDirectoryName returns null for a drive root, so the path root is used instead. For
      // C:\Data\Logs this gives C:\Data, and for C:\ it gives C:\ itself.
      get
      {
        string directory = Path.GetDirectoryName(_directoryInfo.FullName);
        return directory != null ? directory : Path.GetPathRoot(_directoryInfo.FullName);
      }
    }

    public object ParentNode
    {
      get;
      set;
    }

    public FolderObject( FolderObject parentFolder, DirectoryInfo directoryInfo, object parentNode = null )
    {
      _parentFolder = parentFolder;
      _directoryInfo = directoryInfo;
      Folders = new FolderObjectCollection();
      _directoryHashCode = directoryInfo.Name.CalculateHashCode();
      ParentNode = parentNode;
      Files = new FileObjectCollection();
    }

    /// <summary>
    /// Only the DirectoryInfo and hash change; Folders, Files, the parent folder and ParentNode
    /// keep their current values.
    /// </summary>
    public void CopyFrom( FolderObject source )
    {
      _directoryInfo = source._directoryInfo;
      _directoryHashCode = _directoryInfo.Name.CalculateHashCode();
    }

    public DirectoryInfo[] GetSubdirectories()
    {
      return _directoryInfo.GetDirectories();
    }

    /// <summary>
    /// Delete(true) removes the directory and everything under it. Any exception becomes a
    /// formatted message in error and a false result.
    /// </summary>
    public bool TryValidate(out string error)
    {
      try
      {
        _directoryInfo.Delete(true);
      }
      catch (System.Exception ex)
      {
        error = ex.ToFormattedString();
        return false;
      }
      error = null;
      return true;
    }
  }
}
