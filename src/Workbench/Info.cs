/*
 * Loads diagnostic documents from disk and converts the file references they hold between absolute
 * paths and paths relative to the diagnostic root. There are two load routes: a binary-serialized
 * stream, whose types are filtered by the nested binder, and an XML file read through an ML
 * reader. For the XML route, the reader is given the file path, a read-only flag and a fallback
 * folder as parameters for the length of the read. A license-checked XML load that yields a
 * diagnostic with a Design also moves its filename to the top of a recent-files list kept in the
 * registry. The other helpers resolve references against RootPath and then a parent's
 * subdirectory, strip root prefixes, and make popup messages visible.
 */
namespace EVRALIX.Workbench
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Security.Permissions;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Xml;
    using EVRALIX.Xml;
    using EVRALIX.Reports;
    using EVRALIX.Workbench.PopupMessages;
    using EVRALIX.Project;

    public sealed partial class WorkbenchDiagnostic : IDisposable, IXmlReader, IXmlReaderPostProcessing, IXmlReaderPreProcess
    {

    /// <summary>
    /// Rewrites references in place so they are relative to rootPath, covering view files, their
    /// overlays, document references and file-sourced test and fault-group descriptions. For
    /// example, with rootPath "C:\Diag", "C:\Diag\views\a.xml" becomes "views\a.xml". References
    /// that are empty or outside the root are left as they are.
    /// </summary>
    public void MakePathsRelative()
    {

      // Without a root there is no prefix to remove, so nothing is changed.
      if (String.IsNullOrEmpty(rootPath)) return;

      //------------------------------------------
      // Adjust the references to Diagnostic Root
      // (if the connection(s) can be found):
      //------------------------------------------
      foreach (EVRALIX.Project.Views.ProjectView view in Views)
      {
        if (!String.IsNullOrEmpty(view.ViewFilename))
        {
          if (view.ViewFilename.StartsWith(rootPath))
          {
            try
            {
              // Remove drops the root prefix and TrimStart drops the separator left after it; any
              // exception leaves this one reference unchanged and the loop carries on.
              view.ViewFilename = view.ViewFilename.Remove(0, rootPath.Length).TrimStart(new Char[] { '\\' });
            }
            catch
            {
            }
          }
        }

        // Overlays are checked for every view, even when the view's own file lies outside the
        // root.
        foreach (EVRALIX.Project.Overlays.OverlayReference overlay in view.OverlayReferenceList)
        {
          if (!String.IsNullOrEmpty(overlay.Filename))
          {
            if (overlay.Filename.StartsWith(rootPath))
            {
              try
              {
                overlay.Filename = overlay.Filename.Remove(0, rootPath.Length).TrimStart(new Char[] { '\\' });
              }
              catch
              {
              }
            }
          }
        }
      }

      foreach (EVRALIX.Project.References.DocumentReference reference in DocumentReferences)
      {
        if (!String.IsNullOrEmpty(reference.Filename))
        {
          if (reference.Filename.StartsWith(rootPath))
          {
            try
            {
              reference.Filename = reference.Filename.Remove(0, rootPath.Length).TrimStart(new Char[] { '\\' });
            }
            catch
            {
            }
          }
        }
      }

      foreach (EVRALIX.Project.Tests.TestDetails test in Tests)
      {
        // Only descriptions whose TextSource is File are treated as paths; descriptions from other
        // sources are not touched.
        if (test.DescriptionSource.TextSource == EVRALIX.Project.Text.TextSourceType.File)
        {
          if (!String.IsNullOrEmpty(test.DescriptionSource.TextReference))
          {
            if (test.DescriptionSource.TextReference.StartsWith(rootPath))
            {
              try
              {
                test.DescriptionSource.TextReference = test.DescriptionSource.TextReference.Remove(0, rootPath.Length).TrimStart(new Char[] { '\\' });
              }
              catch
              {
              }
            }
          }
        }
      }

      foreach (EVRALIX.Project.Maintenance.FaultGroup faultGroup in FaultGroups)
      {
        // Fault groups follow the same rule as tests: only file-sourced descriptions are made
        // relative.
        if (faultGroup.DescriptionSource.TextSource == EVRALIX.Project.Text.TextSourceType.File)
        {
          if (!String.IsNullOrEmpty(faultGroup.DescriptionSource.TextReference))
          {
            if (faultGroup.DescriptionSource.TextReference.StartsWith(rootPath))
            {
              try
              {
                faultGroup.DescriptionSource.TextReference = faultGroup.DescriptionSource.TextReference.Remove(0, rootPath.Length).TrimStart(new Char[] { '\\' });
              }
              catch
              {
              }
            }
          }
        }
      }

    }
        #region "Open Functions"

    public static WorkbenchDiagnostic LoadFromUri(Uri target)
    {
      // LocalPath turns a file URI into a plain filesystem path before the binary load.
      return LoadFromFile(target.LocalPath);
    }

    /// <summary>
    /// Returns null when the file is missing, after an error box, or when deserialization throws,
    /// after the exception is shown. Otherwise it returns the deserialized diagnostic with Filename
    /// set to the path it was opened from.
    /// </summary>
    public static WorkbenchDiagnostic LoadFromFile(string target)
    {
      WorkbenchDiagnostic d = null;

      try
      {
        if (System.IO.File.Exists(target))
        {
          using (System.IO.FileStream f = System.IO.File.Open(target, System.IO.FileMode.Open, System.IO.FileAccess.Read))
          {
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder is set before Deserialize so that each type named in the stream passes
            // through BindToType. A rejected type throws SerializationException, which the catch
            // below reports, and d stays null.
            formatter.Binder = new DiagnosticSerializationBinder();
            d = (WorkbenchDiagnostic)formatter.Deserialize(f);
            d.Filename = target;
          }
        }
        else
        {
          EVRALIX.Common.EVRALIXMessageBox.Show(Common.Localize.Format(EVRALIXResources.Strings.InvalidName, target),
                                        EVRALIXResources.Strings.OpenError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      catch (Exception ex)
      {
        EVRALIX.Common.EVRALIXExceptionHandler.ShowException(ex, typeof(WorkbenchDiagnostic));
      }

      return d;
    }

    public static WorkbenchDiagnostic LoadLicensedFromUri(Uri target,
                                           EVRALIX.Licensing.LicensedProduct copiedDiagnosticProduct, string copiedDiagnosticName)
    {
      // This entry point always opens the diagnostic editable, with asReadOnly set to false.
      return LoadWithLicenseCheck(target, false, copiedDiagnosticProduct, copiedDiagnosticName);
    }

    public static WorkbenchDiagnostic LoadWithLicenseCheck(Uri target, bool asReadOnly,
                                           EVRALIX.Licensing.LicensedProduct copiedDiagnosticProduct, string copiedDiagnosticName)
    {
      // A null URI, a non-file URI or a missing file each return null without any message.
      if (target == null)
        return null;

      if (!target.IsFile)
        return null;

      if (!System.IO.File.Exists(target.LocalPath))
        return null;

      // The file's own directory becomes the fallback folder; for example, "C:\Diag\a.xml" gives
      // "C:\Diag".
      string source = System.IO.Path.GetDirectoryName(target.LocalPath);

      return LoadDocument(target.LocalPath, asReadOnly, source, copiedDiagnosticProduct, copiedDiagnosticName);
    }

    public static WorkbenchDiagnostic LoadLicensedFile(string target,
                                           EVRALIX.Licensing.LicensedProduct copiedDiagnosticProduct, string copiedDiagnosticName)
    {
      // Unlike the Uri overload, a missing file is still passed on, with an empty folder, so
      // LoadDocument shows its own missing-file message.
      string source = string.Empty;

      if (System.IO.File.Exists(target))
        source = System.IO.Path.GetDirectoryName(target);

      return LoadDocument(target, false, source, copiedDiagnosticProduct, copiedDiagnosticName);
    }

    /// <summary>
    /// Checks the license, resolves a relative target against copyDiagnosticToFolder, reads the
    /// XML, and updates the recent-files list on success. Every failure returns null.
    /// </summary>
    public static WorkbenchDiagnostic LoadDocument(string target, bool asReadOnly, string copyDiagnosticToFolder,
                                           EVRALIX.Licensing.LicensedProduct copiedDiagnosticProduct, string copiedDiagnosticName)
      {
        WorkbenchDiagnostic d = null;

            // An unlicensed product ends the load before the file is opened, returning null with
            // no message.
            if (!EVRALIX.Licensing.ProductLicense.IsProductLicensed(copiedDiagnosticProduct,
                                                                copiedDiagnosticName, out EVRALIX.Licensing.FLEX_ERROR ProductError))
            {
                return null;
            }

            try
            {
                if (!System.IO.File.Exists(target))
                {
                    try
                    {
                        // For example, folder "C:\Diag" and target "a.xml" give "C:\Diag\a.xml".
                        // If Combine throws, target is kept as it was and the existence check
                        // below decides.
                        target = System.IO.Path.Combine(copyDiagnosticToFolder, target);
                    }
                    catch
                    {
                    }
                }

                if (System.IO.File.Exists(target))
                {
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
                    // XmlSpace.Preserve keeps whitespace in text content as it appears in the
                    // file.
                    XmlParserContext ctxt = new XmlParserContext(null, nsmgr, null, XmlSpace.Preserve);

                    using (System.IO.Stream f = System.IO.File.Open(target, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        using (var r = new System.Xml.XmlTextReader(f, System.Xml.XmlNodeType.Element, ctxt))
                        {
                            using (var dr = MlReaderFactory.CreateMLReader(r))
                            {
                                if (dr != null)
                                {
                                    // Only a reader that identifies the WorkbenchDiagnostic class
                                    // at version "1.0" is read; any other file leaves d null
                                    // without a message.
                                    if (IsWorkbenchDiagnostic(dr))
                                    {
                                        // Parameters pass the path, the read-only flag and the
                                        // folder into the class-data read, and they are reset to
                                        // null once the read returns.
                                        dr.Parameters = new object[] { target, asReadOnly, copyDiagnosticToFolder };
                                        d = dr.ReadClassData<WorkbenchDiagnostic>("Diagnostic");
                                        dr.Parameters = null;
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    EVRALIX.Common.EVRALIXMessageBox.Show(Common.Localize.Format(EVRALIXResources.Strings.InvalidName, target),
                                                  EVRALIXResources.Strings.OpenError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
      catch (Exception ex)
      {
        EVRALIX.Common.EVRALIXExceptionHandler.ShowException(ex, typeof(WorkbenchDiagnostic));
      }

    // The recent-files list is updated only when a diagnostic was loaded and it has a Design; the
    // list uses the Filename that the loaded diagnostic carries.
    if (d != null)
    {
      if (d.Design != null)
      {
        AdjustRecentFileList(d.Filename);
      }
    }

    return d;
  }

  ///<summary>Read a WorkbenchDiagnostic from a diagnostic XML file </summary>
  public static WorkbenchDiagnostic LoadResolvedFile(string target, string diagnosticsRoot)
  {
    // No license check is made here, the read is always read-only (true), and every failure
    // returns null with no message. The recent-files list is not touched.
    WorkbenchDiagnostic d = null;

    try
    {
      if (!System.IO.File.Exists(target))
      {
        try
        {
          target = System.IO.Path.Combine(diagnosticsRoot, target);
        }
        catch
        {
        }
      }

      if (System.IO.File.Exists(target))
          {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
            XmlParserContext ctxt = new XmlParserContext(null, nsmgr, null, XmlSpace.Preserve);
            using (System.IO.Stream f = System.IO.File.Open(target, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
              using (var r = new System.Xml.XmlTextReader(f, System.Xml.XmlNodeType.Element, ctxt))
              {
                using (var dr = MlReaderFactory.CreateMLReader(r))
                {
                  if (dr != null)
                  {
                    if (IsWorkbenchDiagnostic(dr))
                    {
                      // true is the read-only flag and diagnosticsRoot is the fallback folder
                      // handed to the read.
                      dr.Parameters = new object[] { target, true, diagnosticsRoot };
                      d = dr.ReadClassData<WorkbenchDiagnostic>("Diagnostic");
                      dr.Parameters = null;
                    }
                  }
                }
              }
            }
          }
    }
    catch
    { }

        return d;
    }

    #endregion

    #region "Workbench Helper Procedures"

    /// <summary>
    /// Keeps the recent files in registry values named with the key name followed by 1 to 21, with
    /// slot 1 the newest. If Filename is found at slot 4, slots 3, 2 and 1 shift down to 4, 3 and
    /// 2, overwriting the old entry, and slot 1 is then written. If it is not found, slots 1 to 20
    /// shift to 2 to 21, so the old slot 21 is lost.
    /// </summary>
    private static void AdjustRecentFileList(string Filename)
    {
      //=========================================
      // Adjust the recent project files history
      //=========================================
      int profileIndex = 0;
      // Search starts at 1 because 0 is kept to mean "not found".
      int searchIndex = 1;

      // Slots 1 through 21 are searched.
      while (searchIndex < 22)
            {
        if (RegistryKeys.WorkbenchKeys.ReadRegistryStringOrDefault(RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName,
                                                                   RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName + searchIndex, "") == Filename)
        {
          profileIndex = searchIndex;
          break;
        }

        searchIndex += 1;
            }

      // Adjust the other files in the list down
      int removeIndex = 20;

        while (removeIndex > 0)
        {
          // Only slots above the found position are shifted; when the file is already in slot 1,
          // nothing moves and slot 1 is not rewritten.
          if (profileIndex == 0 || profileIndex > removeIndex)
          {
            RegistryKeys.WorkbenchKeys.WriteRegistryValue(RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName, RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName + (removeIndex + 1),
                                                          RegistryKeys.WorkbenchKeys.ReadRegistryStringOrDefault(RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName, RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName + removeIndex, ""));
          }

          removeIndex -= 1;
        }

      // overwrite the most recent entry on the project list.
      if (profileIndex != 1)
      {
        // move this up to the first in the list
        RegistryKeys.WorkbenchKeys.WriteRegistryValue(RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName, RegistryKeys.WorkbenchKeys.RecentDiagnosticFilesKeyName + 1, Filename);
      }
    }

        private static bool IsWorkbenchDiagnostic(EVRALIX.Xml.MlReader reader)
        {
            // The class name and version "1.0" must match what the reader reports for the file to
            // be accepted.
            return reader.HaveReadThisClassBefore("EVRALIX.Workbench.WorkbenchDiagnostic", "1.0");
        }

        /// <summary>
        /// Tries RootPath combined with the reference, then RootPath combined with
        /// ParentItem.SubDirectory and the reference, returning the first that exists as a file. If
        /// neither exists, the reference comes back unchanged; an empty reference gives an empty
        /// string.
        /// </summary>
        public string ResolvePath(string referencePath)
    {
      if (String.IsNullOrEmpty(referencePath)) return string.Empty;

      string absolutePath = System.IO.Path.Combine(RootPath, referencePath);

      if (System.IO.File.Exists(absolutePath))
          return absolutePath;

      if (ParentItem != null)
      {
        absolutePath = System.IO.Path.Combine(System.IO.Path.Combine(RootPath, ParentItem.SubDirectory), referencePath);
        if (System.IO.File.Exists(absolutePath))
            return absolutePath;
      }

      return referencePath;
    }


    /// <summary>
    /// Works like ResolvePath, but an existing directory is also accepted as a match.
    /// </summary>
    public string ResolveExistingPath(string referencePath)
    {
      if (String.IsNullOrEmpty(referencePath)) return string.Empty;

      string absolutePath = System.IO.Path.Combine(RootPath, referencePath);

      if (System.IO.File.Exists(absolutePath) || System.IO.Directory.Exists(absolutePath))
            return absolutePath;

      if (ParentItem != null)
      {
        absolutePath = System.IO.Path.Combine(System.IO.Path.Combine(RootPath, ParentItem.SubDirectory), referencePath);
        if (System.IO.File.Exists(absolutePath) || System.IO.Directory.Exists(absolutePath))
              return absolutePath;
      }

      return referencePath;
    }

    /// <summary>
    /// Strips RootPath from the start of absolutePath, then strips leading backslashes. A path
    /// outside the root only loses its leading backslashes, and absolutePath must not be null.
    /// </summary>
    public string TrimRootPath(string absolutePath)
    {
      string relativePath;
      string targetRootPath = RootPath;

      if (absolutePath.StartsWith(targetRootPath))
        relativePath = absolutePath.Substring(targetRootPath.Length);
      else
        relativePath = absolutePath;

      relativePath = relativePath.TrimStart(new Char[] { '\\' });

      return relativePath;
    }

    /// <summary>
    /// Works the same way as TrimRootPath, but uses DiagnosticDirectory as the prefix.
    /// </summary>
    public string TrimDiagnosticPath(string absolutePath)
    {
      string relativePath;
      string targetRootPath = DiagnosticDirectory;

      if (absolutePath.StartsWith(targetRootPath))
        relativePath = absolutePath.Substring(targetRootPath.Length);
      else
        relativePath = absolutePath;

      relativePath = relativePath.TrimStart(new Char[] { '\\' });

      return relativePath;
    }

    #endregion
    /// <summary>
    /// Marks each message visible. If an exception occurs, it is logged, and messages not yet
    /// reached keep their previous visibility.
    /// </summary>
    public void ShowPopupMessages()
    {
      try
      {
        using (IEnumerator<EVRALIX.Workbench.PopupMessages.Message> messages = PopupMessages.GetMessages())
        {
          while (messages.MoveNext())
          {
            messages.Current.IsVisible = true;
          }
        }
      }
      catch (Exception ex)
      {
        EVRALIX.AppLog.ShowException(ex);
      }
    }
    /// <summary>
    /// When RootPath is empty, every path counts as inside. Otherwise, a relative path combines to
    /// RootPath plus itself and so counts as inside. A rooted path is returned by Combine
    /// unchanged, so it is inside only if it textually begins with RootPath: with root "C:\Diag",
    /// "sub\x" is inside and "C:\Other\x" is not.
    /// </summary>
    public bool IsInsideRoot(string AbsolutePath)
    {
        if (RootPath.Length > 0)
        {
            if (System.IO.Path.Combine(RootPath, AbsolutePath).StartsWith(RootPath))
              return true;
            else
                return false;
        }
        return true;

    }

    /// <summary>
    /// Limits deserialization to types from this assembly, assemblies whose names begin with
    /// EVRALIX, primitives, enums and the listed framework types.
    /// </summary>
    private sealed class DiagnosticSerializationBinder : SerializationBinder
    {
      // The framework types the diagnostic's serializable classes hold, besides primitives and enums.
      private static readonly Type[] AllowedFrameworkTypes =
      {
        typeof(string), typeof(Guid), typeof(DateTime), typeof(List<>),
        typeof(System.Drawing.Color), typeof(System.Drawing.Font), typeof(System.Drawing.Point),
        typeof(System.Drawing.PointF), typeof(System.Drawing.Rectangle)
      };

      public override Type BindToType(string assemblyName, string typeName)
      {
        // Resolves the type from its name and assembly; a type that cannot be resolved is rejected
        // just like one that is not allowed.
        Type type = Type.GetType(typeName + ", " + assemblyName);

        if (type == null || !IsAllowed(type))
        {
          throw new SerializationException("The type " + typeName + " is not allowed in a diagnostic file.");
        }

        return type;
      }

      // Array elements and generic arguments are checked as well as the type itself.
      private static bool IsAllowed(Type type)
      {
        // Array types are judged by their element type, so int[] passes because int is primitive.
        if (type.HasElementType)
          return IsAllowed(type.GetElementType());

        // A closed generic type needs its definition and every argument allowed: List<string>
        // passes through List<> and string, while Dictionary<,> is not listed and so is rejected.
        if (type.IsGenericType && !type.IsGenericTypeDefinition)
          return IsAllowed(type.GetGenericTypeDefinition()) && Array.TrueForAll(type.GetGenericArguments(), IsAllowed);

        return type.Assembly == typeof(WorkbenchDiagnostic).Assembly
               || type.Assembly.GetName().Name.StartsWith("EVRALIX", StringComparison.OrdinalIgnoreCase)
               || type.IsPrimitive || type.IsEnum || Array.IndexOf(AllowedFrameworkTypes, type) >= 0;
      }
    }
  }
}
