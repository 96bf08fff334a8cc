using EVRALIX.Project.Events;
using EVRALIX.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;

namespace EVRALIX.Workbench.Configuration
{
    /// <summary>
    /// Defines the set of available user instances within the workbench environment and the known
    /// default user rights.
    /// </summary>
    public class WorkbenchConfiguration : IDSISerializer
    {
        /// <summary>
        /// Provides notification that the configuration data has changed.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// This is an alias: handlers added here are attached to StateChanged and receive the same
        /// notifications.
        /// </summary>
        public event EventHandler UpdateRequiredChanged { add => StateChanged += value; remove => StateChanged -= value; }
        /// <summary>
        /// Provides notification that the current user's applied rights have changed.
        /// </summary>
        public event EventHandler CurrentAppliedRightsChanged;

        private string _adminPassword;
        private bool _updateRequired;
        private UserRights inheritedRights;
        private UserRights _selectedUser;
        private UserRights _currentUser;
        /// <summary>
        /// Get or set a descriptor that can be used to label the configuration level within the all
        /// users configuration settings.
        /// </summary>
        public string ConfigurationLevel { get; set; }
        /// <summary>
        /// Notify listeners that the configuration state has changed.
        /// </summary>
        /// <param name="e">Arguments supporting the event.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
                this.StateChanged(this, e);
        }
        /// <summary>
        /// Notify listeners that the user's applied rights have changed.
        /// </summary>
        /// <param name="e">Arguments supporting the event.</param>
        private void OnCurrentAppliedRightsChanged(EventArgs e)
        {
            if (this.CurrentAppliedRightsChanged != null)
                this.CurrentAppliedRightsChanged(this, e);
        }
        /// <summary>
        /// Get or set the password used to gain admin level account access on this workbench
        /// instance.
        /// </summary>
        public string AdminPassword
        {
            get
            {
                return _adminPassword;
            }
            set
            {
                // Only a different value marks the configuration as needing an update.
                if (_adminPassword != value)
                {
                    _adminPassword = value;
                    UpdateRequired = true;
                }
            }
        }
        /// <summary>
        /// Get or set the default user instance noted in this configuration. This user may have been
        /// removed/disabled by an 'ADMIN' account privilege, so use of this instance should be
        /// restricted to default behaviors.
        /// </summary>
        public UserRights DefaultUser { get; private set; }
        /// <summary>
        /// Get or set the alternate user account collection available from this workbench instance.
        /// </summary>
        public UserRightsCollection Users { get; private set; }
        /// <summary>
        /// Get whether or not there is an update required to the persisted copy of this configuration
        /// information.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return this._updateRequired;
            }
            set
            {
                this._updateRequired = value;
                // StateChanged is raised on every assignment, even when the value does not change.
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Resets the modified state of this configuration, its default user and its users.
        /// </summary>
        public void ResetUpdateRequired() => ResetToDefaults();
        public void ResetToDefaults()
        {
            // The field is written directly, so no StateChanged is raised by the reset itself.
            _updateRequired = false;

            DefaultUser.ResetRights();
            this.Users.ClearUpdateRequired();
        }

        /// <summary>
        /// Send notifications of a default user update event
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }
        /// <summary>
        /// Get or set an 'inherited' user rights instance that is used to supply security permissions
        /// for the workbench scope.
        /// </summary>
        public UserRights InheritedRights
        {
            get { return inheritedRights; }
            set
            {
                // The old instance is detached before it is replaced, so it stops pushing changes
                // into this configuration.
                if (inheritedRights != null)
                {
                    inheritedRights.SecurityRightValueChanged -= new SecurityRightValueChangedHandler(InheritedRights_SecurityRightValueChanged);
                }
                inheritedRights = value;
                if (inheritedRights != null)
                {
                    inheritedRights.SecurityRightValueChanged += new SecurityRightValueChangedHandler(InheritedRights_SecurityRightValueChanged);
                }
                // Replacing the inherited rights rebuilds both applied sets; only the current set
                // raises CurrentAppliedRightsChanged.
                RebuildSelectedUserRights();
                RebuildCurrentUserRights(true);
            }
        }
        /// <summary>
        /// Handles a change of the inherited rights to the current user instance.
        /// </summary>
        /// <param name="sender">A reference to the event generator.</param>
        /// <param name="e">Arguments that support the event processing.</param>
        private void InheritedRights_SecurityRightValueChanged(object sender, SecurityRightValueChangedArgs e)
        {
            SecurityRight changedRight = sender as SecurityRight;

            if (changedRight != null)
            {
                // An inherited change reaches the applied set only when the current user carries
                // no right with that RightID, so a user's own right takes precedence over the
                // inherited one.
                var currentRight = this.CurrentUser.Rights[changedRight.RightID];
                if (currentRight == null)
                {
                    this.CurrentUserAppliedRights.Rights.SetSecurityRight(changedRight, e.NotifyChanges, false, e.NotifyChanges);
                    if (e.NotifyChanges)
                        this.OnCurrentAppliedRightsChanged(EventArgs.Empty);
                }
            }
            else if (e.NotifyChanges)
                this.OnCurrentAppliedRightsChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Handles a change of the rights to the current user instance.
        /// </summary>
        /// <param name="sender">A reference to the event generator.</param>
        /// <param name="e">Arguments that support the event processing.</param>
        private void CurrentRights_SecurityRightValueChanged(object sender, SecurityRightValueChangedArgs e)
        {
            SecurityRight changedRight = sender as SecurityRight;

            if (changedRight != null)
            {
                // The current user's own changes always go straight into the applied set, whatever
                // the inherited rights hold.
                this.CurrentUserAppliedRights.Rights.SetSecurityRight(changedRight, e.NotifyChanges, false, e.NotifyChanges);
            }
            if (e.NotifyChanges)
                this.OnCurrentAppliedRightsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Notify listeners of the current user that its security rights have changed.
        /// </summary>
        public void RefreshCurrentUser()
        {
            this.CurrentUser.RaiseSecurityRightValueChanged();
        }

        /// <summary>
        /// Refresh the user rights in the selected user rights instance.
        /// </summary>
        public void RebuildSelectedUserRights()
        {
            //  First, reset the selected user instance to the current baseline settings
            foreach (var planRight in UserRights.CreateDefault().Rights)
                SelectedUserAppliedRights.Rights.SetSecurityRight(planRight, false, false, false);
            if (inheritedRights != null)
            {
                foreach (var planRight in inheritedRights.Rights)
                    SelectedUserAppliedRights.Rights.SetSecurityRight(planRight, false, false, false);
            }
            if (this._selectedUser != null)
            {
                foreach (var planRight in _selectedUser.Rights)
                    SelectedUserAppliedRights.Rights.SetSecurityRight(planRight, false, false, false);
            }
        }
        /// <summary>
        /// Recalculate the current applied rights.
        /// </summary>
        /// <param name="notify">Flag indicating that listeners are to be notified of the change.</param>
        public void DetermineAppliedRights(bool notify) => RebuildCurrentUserRights(notify);
        public void RefreshAppliedRights() => RebuildCurrentUserRights(true);
        /// <summary>
        /// The applied rights are layered from broadest to most specific: built-in defaults, then
        /// inherited rights, then the current user, or the default user when there is no current
        /// user. Each set passes all flags false, so the per-right updates stay silent. At most one
        /// CurrentAppliedRightsChanged is raised at the end.
        /// </summary>
        public void RebuildCurrentUserRights(bool notify)
        {
            //  First, reset the current instance to the current baseline settings
            foreach (var planRight in UserRights.CreateDefault().Rights)
                CurrentUserAppliedRights.Rights.SetSecurityRight(planRight, false, false, false);
            if (inheritedRights != null)
            {
                foreach (var planRight in inheritedRights.Rights)
                    CurrentUserAppliedRights.Rights.SetSecurityRight(planRight, false, false, false);
            }
            if (this._currentUser != null)
            {
                foreach (var planRight in _currentUser.Rights)
                    CurrentUserAppliedRights.Rights.SetSecurityRight(planRight, false, false, false);
            }
            else if (this.DefaultUser != null)
            {
                foreach (var planRight in DefaultUser.Rights)
                    CurrentUserAppliedRights.Rights.SetSecurityRight(planRight, false, false, false);
            }
            if (notify)
                this.OnCurrentAppliedRightsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Get or set the user instance to act as the selected user.
        /// </summary>
        public UserRights SelectedUser
        {
            get
            {
                return this._selectedUser;
            }
            set
            {
                if (this._selectedUser == value) return;
                this._selectedUser = value;
                RebuildSelectedUserRights();
            }
        }
        /// <summary>
        /// Get the user instance to act as the selected user applied rights.
        /// </summary>
        public UserRights SelectedUserAppliedRights { get; private set; }
        /// <summary>
        /// Get or set the user instance currently in use within this workbench system.
        /// </summary>
        public UserRights CurrentUser
        {
            get
            {
                return this._currentUser;
            }
            set
            {
                // Assigning the same user again does nothing. This avoids a second subscription
                // and a needless rebuild.
                if (this._currentUser == value) return;

                if (this._currentUser != null)
                {
                    this._currentUser.SecurityRightValueChanged -= new SecurityRightValueChangedHandler(CurrentRights_SecurityRightValueChanged);
                }
                this._currentUser = value;
                if (this._currentUser != null)
                {
                    this._currentUser.SecurityRightValueChanged += new SecurityRightValueChangedHandler(CurrentRights_SecurityRightValueChanged);
                }
                RebuildCurrentUserRights(true);
            }
        }
        /// <summary>
        /// Get the user instance to act as the current user's applied rights.
        /// </summary>
        public UserRights CurrentUserAppliedRights { get; private set; }
        public WorkbenchConfiguration()
        {
            this._adminPassword = "ADMIN";
            this.InitializeList(false, true);
            // The field is assigned rather than the property, so constructing an instance raises
            // no StateChanged.
            this._updateRequired = false;
        }
        public WorkbenchConfiguration(bool defaultsOnly) : this(defaultsOnly, false) { }
        public WorkbenchConfiguration(bool defaultsOnly, bool adminDefaults)
        {
            this._adminPassword = "ADMIN";
            this.InitializeList(defaultsOnly, adminDefaults);
            this._updateRequired = false;
        }

        /// <summary>
        /// Initialize the user rights list.
        /// </summary>
        /// <param name="defaultsOnly">Flag indicating that only the default rights will be present
        /// in this configuration initialiation.</param>
        /// <param name="adminDefaults">Flag indicating that default settings should be to admin
        /// user settings.</param>
        private void InitializeList(bool defaultsOnly, bool adminDefaults)
        {
            this.ConfigurationLevel = "Site Wide";
            this.CurrentUserAppliedRights = (adminDefaults ? UserRights.GetDefaultInstance_AdminRights() : UserRights.CreateDefault());
            // The applied set's own changes are forwarded as CurrentAppliedRightsChanged only when
            // the change asks for notification.
            this.CurrentUserAppliedRights.SecurityRightValueChanged += new SecurityRightValueChangedHandler(CurrentUserAppliedRights_SecurityRightValueChanged);
            UserRights defSelectedRights = (adminDefaults ? UserRights.GetDefaultInstance_AdminRights() : UserRights.CreateDefault());
            this.Users = new UserRightsCollection();
            // With defaultsOnly, changes to the Users collection are not tracked and DefaultUser
            // starts from the built-in defaults. Otherwise DefaultUser starts empty and collection
            // changes set UpdateRequired.
            if (defaultsOnly)
            {
                this.DefaultUser = (adminDefaults ? UserRights.GetDefaultInstance_AdminRights() : UserRights.CreateDefault());
            }
            else
            {
                this.DefaultUser = new UserRights();
                this.Users.StateChanged += new EventHandler(Member_UpdateStateChanged);
            }
            // Both users start as DefaultUser. The fields are set directly and subscribed by hand,
            // so no rebuild runs here. The applied sets keep the defaults or admin rights chosen
            // above.
            this._selectedUser = this.DefaultUser;
            this._currentUser = this.DefaultUser;
            this._currentUser.SecurityRightValueChanged += new SecurityRightValueChangedHandler(CurrentRights_SecurityRightValueChanged);
            this.DefaultUser.UpdateStateChanged += new EventHandler(Member_UpdateStateChanged);
            this.SelectedUserAppliedRights = defSelectedRights;
        }
        /// <summary>
        /// Handle a change in the user's (or default user's) applied rights.
        /// </summary>
        /// <param name="sender">A reference to the event generator.</param>
        /// <param name="e">Arguments supporting the event.</param>
        private void CurrentUserAppliedRights_SecurityRightValueChanged(object sender, SecurityRightValueChangedArgs e)
        {
            if (e.NotifyChanges) this.OnCurrentAppliedRightsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Releases the user instances and event attachments held by this instance.
        /// </summary>
        public void Close()
        {
            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }
        public void Release() => ReleaseResources(true);
        public void Dispose() => Close();
        public void ReleaseResources(bool release)
        {
            if (!release) return;

            // GetInvocationList returns a separate array, so removing each handler while looping
            // over it is allowed. After this, no StateChanged subscriber hears the changes made
            // during release.
            if (this.StateChanged != null)
            {
                Delegate[] dels = this.StateChanged.GetInvocationList();
                for (int index = 0; index < dels.Length; index++)
                {
                    var d = (EventHandler)dels[index];
                    this.StateChanged -= d;
                }
            }

            if (this.DefaultUser != null)
            {
                this.DefaultUser.UpdateStateChanged -= this.Member_UpdateStateChanged;
                this.DefaultUser.InitializeRights();
            }

            if (inheritedRights != null)
            {
                inheritedRights.SecurityRightValueChanged -= new SecurityRightValueChangedHandler(InheritedRights_SecurityRightValueChanged);
                inheritedRights = null;
            }

            // The field is cleared directly rather than through CurrentUser, so no rebuild into
            // CurrentUserAppliedRights is triggered while it is being torn down.
            if (this._currentUser != null)
            {
                this._currentUser.SecurityRightValueChanged -= new SecurityRightValueChangedHandler(CurrentRights_SecurityRightValueChanged);
                this._currentUser.InitializeRights();
                this._currentUser = null;
            }

            if (this.CurrentUserAppliedRights != null)
            {
                this.CurrentUserAppliedRights.SecurityRightValueChanged -= new SecurityRightValueChangedHandler(CurrentUserAppliedRights_SecurityRightValueChanged);
                this.CurrentUserAppliedRights.InitializeRights();
                this.CurrentUserAppliedRights = null;
            }
            // SelectedUser is cleared through its setter, which rebuilds into
            // SelectedUserAppliedRights. That is why SelectedUserAppliedRights is released only
            // after this block.
            if (this.SelectedUser != null)
            {
                this.SelectedUser.InitializeRights();
                this.SelectedUser = null;
            }
            if (this.SelectedUserAppliedRights != null)
            {
                this.SelectedUserAppliedRights.InitializeRights();
                this.SelectedUserAppliedRights = null;
            }
            if (this.Users != null)
            {
                this.Users.StateChanged -= this.Member_UpdateStateChanged;
                this.Users.ReloadRights();
                this.Users = null;
            }
        }

        /// <summary>
        /// Set the current user instance to the default user.
        /// </summary>
        public void SelectDefaultUser(UserRights defaultUser)
        {
            this.CurrentUser = this.DefaultUser;
        }
        /// <summary>
        /// Set the current user instance to a user managed as part of the users collection.
        /// </summary>
        /// <param name="userIndex">The zero-based index into the users collection.</param>
        public void SelectUserAt(int userIndex)
        {
            this.CurrentUser = this.Users.FindRight(userIndex);
        }
        /// <summary>
        /// Apply the admin password and the admin default rights to the current user.
        /// </summary>
        public void ApplyAdminDefaults()
        {
            // Assigning through AdminPassword sets UpdateRequired when the value differs. The
            // admin rights are written into CurrentUser itself, not into the applied set.
            UserRights adminRights = UserRights.GetDefaultInstance_AdminRights();
            this.AdminPassword = "ADMIN_PASSWORD_PLACEHOLDER";
            foreach (var planRight in adminRights.Rights)
                this.CurrentUser.Rights.SetSecurityRight(planRight, false, true, true);
        }

        /// <summary>
        /// Write the user's rights assignments to a compressed storage file.
        /// </summary>
        /// <param name="confirmOverwrite">Flag indicating, if true, that the user is asked to confirm
        /// the replacement of an existing file.</param>
        /// <param name="makeBackup">Flag indicating, if true, that a backup copy of the file is to made
        /// before replacing the target file.</param>
        public void SaveConfiguration(bool confirmOverwrite, bool makeBackup)
        {
            // A relative Filename is refused with a warning. UpdateRequired is still cleared even
            // though nothing is written.
            if (!Path.IsPathRooted(Filename))
            {
                MessageBox.Show(Workbench.ResourceManager.DIRECTORYNOEXSISTWARNING + Filename,
                    Workbench.ResourceManager.CLASSIFICATIONDATAERRORCAPTION, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.UpdateRequired = false;
                return;
            }
            var confirmResult = DialogResult.OK;
            if (File.Exists(Filename) && confirmOverwrite)
            {
                confirmResult = MessageBox.Show(Workbench.ResourceManager.CONFIRMDOWNCONVERTATION, Workbench.ResourceManager.CLASSIFICATIONFILETYPECONVERTCAPTION,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            }
            // A declined overwrite also clears UpdateRequired, leaving the file on disk untouched.
            if (confirmResult != DialogResult.OK)
            {
                this.UpdateRequired = false;
                return;
            }
            // File.OpenWrite does not truncate an existing file, so Filename is moved to the
            // backup or deleted here first. That way the write below starts from an empty file and
            // leaves no stale tail from a longer earlier version.
            if (File.Exists(Filename))
            {
                if (makeBackup)
                {
                    var backupFile = Filename + ".bak";
                    // File.Move throws when the destination exists, so an older backup is removed
                    // first; only one backup generation is kept.
                    if (File.Exists(backupFile)) File.Delete(backupFile);
                    File.Move(Filename, backupFile);
                }
                else
                    File.Delete(Filename);
            }
            // Filename is rooted here, so GetDirectoryName yields the folder to create before the
            // first write.
            var folderPath = Path.GetDirectoryName(Filename);
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);
            using (var wStream = File.OpenWrite(Filename))
            {
                using (var bufferedStream = new BufferedStream(wStream))
                {
                    new ProjectWriter(bufferedStream, Encoding.UTF8).WriteClassData(this);
                    bufferedStream.Flush();
                }
            }

            // The serialized data is written uncompressed first, then moved aside to this
            // temporary name and gzipped back into Filename. If the steps stop between the move
            // and the copy, the plain data survives in the temporary file. LoadFromFile accepts
            // both gzip and plain content, falling back to a plain read when decompression fails.
            var tmpFilename = Filename + ".ckwup";
            if (File.Exists(tmpFilename)) File.Delete(tmpFilename);
            File.Move(Filename, tmpFilename);
            using (var inStream = File.Open(tmpFilename, FileMode.Open))
            {
                // Filename no longer exists after the move above, so OpenWrite creates it empty
                // before the compressed bytes go in.
                using (var outStream = File.OpenWrite(Filename))
                {
                    // The gzip stream is disposed before outStream, which lets it write its final
                    // block and trailer into the file before the file is closed.
                    using (var gzipStream = new GZipStream(outStream, CompressionMode.Compress))
                    {
                        inStream.CopyTo(gzipStream);
                    }
                }
            }
            // A failure to remove the temporary file is ignored, because the compressed Filename
            // is already complete at this point.
            try
            {
                File.Delete(tmpFilename);
            }
            catch { }
            this.UpdateRequired = false;
        }

        /// <summary>
        /// Create a new instance of the user's rights assignments from a compressed storage location.
        /// </summary>
        /// <param name="location">The location from which to restore the state information.</param>
        /// <returns>A reference to the new instance of the user's rights initialized from the storage
        /// file.</returns>
        public static WorkbenchConfiguration LoadFromUri(Uri location, bool leaveEventsAttached)
        {
            return LoadFromFile(location.LocalPath, leaveEventsAttached);
        }

        /// <summary>
        /// Create a new instance of the user's rights assignments from a compressed storage file.
        /// </summary>
        /// <param name="filename">The target file from which to restore the state information.</param>
        /// <returns>A reference to the new instance of the user's rights initialized from the storage
        /// file.</returns>
        public static WorkbenchConfiguration Load(string filename, bool leaveEventsAttached) => LoadFromFile(filename, leaveEventsAttached);
        public static WorkbenchConfiguration LoadReleasedConfiguration(string filename, bool leaveEventsAttached) => LoadFromFile(filename, leaveEventsAttached);
        public static WorkbenchConfiguration LoadFromFile(string filename, bool leaveEventsAttached)
        {
            WorkbenchConfiguration instance = null;

            try
            {
                if (File.Exists(filename))
                {
                    try
                    {
                        using (var inStream = File.Open(filename, FileMode.Open, FileAccess.Read))
                        {
                            using (var bufferedStream = new BufferedStream(inStream))
                            {
                                using (var gzipStream = new GZipStream(bufferedStream, CompressionMode.Decompress, false))
                                {
                                    instance = new ProjectReader(gzipStream, Encoding.UTF8).ReadObject<WorkbenchConfiguration>();
                                    // Filename is recorded so a later SaveConfiguration writes
                                    // back to the file that was read.
                                    if (instance != null) instance.Filename = filename;
                                    gzipStream.Flush();
                                }
                            }
                        }
                    }
                    catch
                    {
                        try
                        {
                            using (var inStream = File.Open(filename, FileMode.Open, FileAccess.Read))
                            {
                                using (var bufferedStream = new BufferedStream(inStream))
                                {
                                    instance = new ProjectReader(bufferedStream, Encoding.UTF8).ReadObject<WorkbenchConfiguration>();
                                    if (instance != null) instance.Filename = filename;
                                    bufferedStream.Flush();
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            ExceptionHandling.Show(err, typeof(WorkbenchConfiguration));
                        }
                    }
                }
                else
                {
                    MessageBox.Show(Workbench.ResourceManager.FILENOTFOUNDWARNING + filename,
                        Workbench.ResourceManager.CLASSIFICATIONNOTFOUNDCAPTION, MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception err)
            {
                ExceptionHandling.Show(err, typeof(WorkbenchConfiguration));
            }
            // Without attached events, both applied sets are rebuilt from the loaded users without
            // raising CurrentAppliedRightsChanged. With leaveEventsAttached set, no rebuild
            // happens here.
            if (!leaveEventsAttached && instance != null)
            {
                instance.RebuildCurrentUserRights(false);
                instance.RebuildSelectedUserRights();
            }
            return instance;
        }

        /// <summary>
        /// The configuration file kept beside a diagnostic file, in the same folder and named after it.
        /// </summary>
        public static string GetConfigFileName(string diagnosticFile) => Path.Combine(Path.GetDirectoryName(diagnosticFile), Path.GetFileNameWithoutExtension(diagnosticFile) + StringResolver.GetString(15689));
        /// <summary>
        /// Any failure while reading the value yields an empty string instead of an exception.
        /// </summary>
        public static string ComputeFileDigest(string filename)
        {
            try
            {
                return SecurityHandling.GetValue(Path.GetDirectoryName(filename), Path.GetFileName(filename) + ".alias");
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Get the folder holding the default configuration settings file.
        /// </summary>
        public static string GetDefaultConfigurationLocation
        {
            get
            {
                // The trailing separator lets the file name be appended directly in
                // GetDefaultConfigurationFilename.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Workbench\\";
            }
        }
        /// <summary>
        /// Get the full name of the default configuration settings file.
        /// </summary>
        public static string GetDefaultConfigurationFilename
        {
            get
            {
                return GetDefaultConfigurationLocation + "DefaultConfiguration.cfg";
            }
        }
        /// <summary>
        /// Initialize a new instance filled with the data from a persisted file with the default
        /// configuration settings.
        /// </summary>
        public static WorkbenchConfiguration Default() => GetDefaultConfiguration(false);
        public static WorkbenchConfiguration LoadProgramConfiguration(bool with_AdminRights) => GetDefaultConfiguration(with_AdminRights);
        public static WorkbenchConfiguration GetDefaultConfiguration(bool with_AdminRights)
        {
            string Default_Configuration_Filename = GetDefaultConfigurationFilename;
            WorkbenchConfiguration instance = null;
            if (File.Exists(Default_Configuration_Filename))
            {
                try
                {
                    instance = WorkbenchConfiguration.LoadFromFile(Default_Configuration_Filename, true);
                    // The built-in or admin defaults are merged into the loaded default user.
                    // SetSecurityRight's result is OR-ed, so a single changed right is enough to
                    // rewrite the file, without confirmation or backup.
                    var pUserRights = with_AdminRights ? UserRights.GetDefaultInstance_AdminRights() : UserRights.CreateDefault();
                    bool testForChange = false;
                    foreach (var item in pUserRights.Rights)
                    {
                        testForChange |= instance.DefaultUser.Rights.SetSecurityRight(item);
                    }
                    if (testForChange)
                        instance.SaveConfiguration(false, false);
                }
                catch
                {
                    // This also covers a null result from LoadFromFile, which fails at DefaultUser
                    // above. It yields an in-memory default instance and does not rewrite the
                    // file.
                    instance = new WorkbenchConfiguration(true, with_AdminRights);
                }
            }
            // When no default file exists, one is created from the in-memory defaults and written
            // to the default location.
            if (instance == null)
            {
                instance = new WorkbenchConfiguration(true, with_AdminRights);
                instance.OpenFile(Default_Configuration_Filename, false, false);
            }
            return instance;
        }
        /// <summary>
        /// Get the timestamp for the default configuration settings file.
        /// </summary>
        /// <returns>The default configuration setting file timestamp in UTC or an empty value.</returns>
        public static DateTime GetDefaultConfigurationWriteTime()
        {
            string Default_Configuration_Filename = GetDefaultConfigurationFilename;
            if (File.Exists(Default_Configuration_Filename))
            {
                return File.GetLastWriteTimeUtc(Default_Configuration_Filename);
            }
            else return new DateTime();
        }
        /// <summary>
        /// Get a copy of this object.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public WorkbenchConfiguration CloneConfiguration()
        {
            WorkbenchConfiguration instance = new WorkbenchConfiguration();
            // The handler is removed from the DefaultUser made by the constructor before it is
            // replaced, so the discarded instance cannot mark the copy as modified.
            instance.DefaultUser.UpdateStateChanged -= new EventHandler(instance.Member_UpdateStateChanged);
            instance.DefaultUser = this.DefaultUser.Clone();
            instance.DefaultUser.UpdateStateChanged += new EventHandler(instance.Member_UpdateStateChanged);

            // The current user is mapped by reference. The source's default user maps to the
            // copy's default user, and a member of Users maps to its own clone. Assignment goes
            // through CurrentUser so subscriptions and applied rights follow.
            if (this.CurrentUser == null)
            {
                if (instance._currentUser != null) instance.CurrentUser = null;
            }
            else
            if (this.CurrentUser == this.DefaultUser && instance._currentUser != instance.DefaultUser)
                instance.CurrentUser = instance.DefaultUser;
            foreach (var item in this.Users)
            {
                UserRights copyInstance = item.Clone();
                if (this.CurrentUser == item)
                    instance.CurrentUser = copyInstance;
                instance.Users.InsertRight(copyInstance);
            }
            instance.Filename = this.Filename;
            // The password is copied to the field, not the property, so it does not set
            // UpdateRequired.
            instance._adminPassword = this._adminPassword;
            // Clears any UpdateRequired raised while users were inserted, so a fresh copy starts
            // unmodified.
            instance.ResetToDefaults();
            return instance;
        }

        #region IDSISerializer Members

        private static readonly short FILEVER = 5;

        /// <summary>
        /// The field order must match Write exactly: the version sequence, the default user, the
        /// admin password, then the users.
        /// </summary>
        public void Read(ProjectReader prjReader)
        {
            prjReader.ReadFileVersionSequence();
            prjReader.ReadClassData(this.DefaultUser);
            this._adminPassword = prjReader.ReadString();
            prjReader.ReadClassData(this.Users);
        }
        public int Write(ProjectWriter prjWriter)
        {
            prjWriter.WriteFileVersionSequence(FILEVER);
            int byteCount = 0;
            byteCount += prjWriter.WriteClassData(this.DefaultUser);
            byteCount += prjWriter.Write(this.AdminPassword);
            byteCount += prjWriter.WriteClassData(this.Users);
            // The version marker is counted as sizeof(short), matching the type of FILEVER,
            // because the return of WriteFileVersionSequence is not used.
            return sizeof(short) + byteCount;
        }
        #endregion

        #region Locals

        public string Filename { get; set; }
        public void Save(string filename, bool leaveCopyOfExistingFile, bool createCopyOfExistingFile) => OpenFile(filename, leaveCopyOfExistingFile, createCopyOfExistingFile);
        public void SaveReleasedConfiguration(string filename, bool leaveCopyOfExistingFile, bool createCopyOfExistingFile) => OpenFile(filename, leaveCopyOfExistingFile, createCopyOfExistingFile);
        public void WriteWorkbench(string filename, bool leaveCopyOfExistingFile, bool createCopyOfExistingFile) => OpenFile(filename, leaveCopyOfExistingFile, createCopyOfExistingFile);
        public void OpenFile(string filename, bool leaveCopyOfExistingFile, bool createCopyOfExistingFile)
        {
            // Filename is set first because SaveConfiguration reads it for every path it writes.
            Filename = filename;
            SaveConfiguration(leaveCopyOfExistingFile, createCopyOfExistingFile);
        }

        public void OpenFileFromUri(Uri filename, bool leaveCopyOfExistingFile, bool createCopyOfExistingFile)
        {
            Filename = filename.LocalPath;
            SaveConfiguration(leaveCopyOfExistingFile, createCopyOfExistingFile);
        }

        #endregion
    }
}
