/*
 * Wraps one file on disk together with a type tag, its parent folder and a cached hash of its
 * name, and offers rename, copy and delete operations on it. The hash is computed from the name in
 * the constructor and recomputed each time the wrapped FileInfo is replaced, so FilenameHash keeps
 * following the current name. A separate extension class reads the string attached to a
 * FileObjectType member by attribute.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace EVRALIX.Collections.SelectedObjects
{
  public class FileObject
  {
    private FileInfo _fileInfo;
    private int _filenameHash;
    private FileObjectType _objectType;
    private FolderObject _parentFolder;

    public string Filename
    {
      get
      {
        return _fileInfo.Name;
      }
    }

    public FileObjectType ObjectType
    {
      get
      {
        return _objectType;
      }

      set
      {
        if ( _objectType != value )
        {
          _objectType = value;
        }
      }
    }

    public int FilenameHash
    {
      get
      {
        return _filenameHash;
      }
    }

    public string RootFilename
    {
      get
      {
        return _fileInfo.Name;
      }
    }

    public FolderObject ParentFolder
    {
      get
      {
        return _parentFolder;
      }
    }

    public string FullFilename
    {
      get
      {
        return _fileInfo.FullName;
      }
    }

    public FileObject( FolderObject parentFolder, FileInfo fileInfo, FileObjectType objectType )
    {
      _parentFolder = parentFolder;
      _fileInfo = fileInfo;
      _filenameHash = _fileInfo.Name.CalculateHashCode();
      ObjectType = objectType;
    }

    /// <summary>
    /// Returns true only when the file was actually moved. A new name equal to the current one,
    /// ignoring case, returns false without touching the disk. A failed move shows the error in a
    /// message box owned by owner and also returns false, leaving the wrapped FileInfo and hash as
    /// they were.
    /// </summary>
    public bool Rename( IWin32Window owner, string newName )
    {
      bool unchanged = _fileInfo.Name.EqualsIgnoreCase( newName );

      if ( unchanged )
      {
        return false;
      }

      string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_fileInfo.FullName), newName);
      bool renamed = false;
      try
      {
        File.Move( _fileInfo.FullName, newPath );
        // A new FileInfo is built because the static File.Move leaves the old instance describing
        // the old path.
        _fileInfo = new FileInfo(newPath);
        _filenameHash = _fileInfo.Name.CalculateHashCode();
        return true;
      }
      catch ( System.Exception e )
      {
        string caption = global::StringResolver.GetString(107721);
        string message = e.ToFormattedString();
        MessageBox.Show( owner, message, caption, MessageBoxButtons.OK, (MessageBoxIcon)global::ResourceArrays.GetInt32Element(63) );
      }
      return renamed;
    }

    /// <summary>
    /// Takes the source's FileInfo reference and type but keeps this object's own parent folder.
    /// </summary>
    public void CopyFrom( FileObject source )
    {
      _fileInfo = source._fileInfo;
      _objectType = source._objectType;
      _filenameHash = _fileInfo.Name.CalculateHashCode();
    }

    public bool TryDelete( out string error )
    {
      try
      {
        _fileInfo.Delete();
      }
      catch ( System.Exception e )
      {
        error = e.ToFormattedString();
        return false;
      }
      error = null;
      return true;
    }
  }

  internal static class FileObjectTypeClass
  {
    public static string GetFileObjectTypeStringValue(this FileObjectType value)
    {
      System.Attribute[] attributes = (System.Attribute[])typeof(FileObjectType).GetField((value.ToString())).GetCustomAttributes((typeof(EVRALIX.Enums.StringValueAttribute)), false);
      if (attributes.Length > 0)
      {
        return ((EVRALIX.Enums.StringValueAttribute)attributes[0]).Value;
      }
      return "";
    }
  }
}
