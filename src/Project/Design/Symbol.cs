using System;
using System.IO;
using System.Xml.Serialization;
using System.CodeDom;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Types;
using System.CodeDom.Compiler;
using System.Drawing;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Collections.Generic;
using EVRALIX.Project.Views;
using Telerik.WinControls;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Design.symbols;

namespace EVRALIX.Project.Design
{
    #region CLASS: Symbol
    /// <summary>
    /// Class for IDAWG symbols.
    /// </summary>
    public class Symbol : IID, IDSISerializer, IXmlReader, IDisposable, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// File version
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Embedded file version
        /// </summary>
        private static readonly short EmbeddedFILEVER = 5;

        #region Public Properties
        /// <summary>
        /// Symbol identifier
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Name for the symbol i.e. (NODE, GEGATE, REVIEW, etc...)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// List of Views of the symbol 
        /// </summary>
        public List<ShapeView> Views { get; set; }
        /// <summary>
        /// Get the Symbol Flag Type i.e. (IDAWG DB, IDAWG/CDF, CDF only)
        /// </summary>
        /// <returns></returns>
        public SymbolFlagType GetFlagType()
        {
            // Names are matched exactly and are case-sensitive; any name not listed here maps to
            // Unknown.
            if (Name == "CHECKLIST")
                return SymbolFlagType.Checklist;
            if (Name == "STRUCTURED_TEXT")
                return SymbolFlagType.STRUCTURED_TEXT;
            if (Name == "INFORMATION_RECORD")
                return SymbolFlagType.INFORMATION_RECORD;
            if (Name == "ARTIFACT")
                return SymbolFlagType.ARTIFACT;
            if (Name == "TUI")
                return SymbolFlagType.IDAWG;
            if (Name == "ACTION_NODE")
                return SymbolFlagType.IDAWG;
            // All three GATE_NODE spellings map to the same flag type.
            if (Name == "GATE_NODE" || Name == "GATE_NODE(v)" || Name == "GATE_NODE(^)")
                return SymbolFlagType.IDAWG;
            if (Name == "REVIEW_ACTION_NODE")
                return SymbolFlagType.IDAWG;
            if (Name == "GENERIC_NODE")
                return SymbolFlagType.IDAWG;
            if (Name == "RESET_SENSORS")
                return SymbolFlagType.IDAWG;
            if (Name == "TERMINATOR")
                return SymbolFlagType.CasualtiesDFD;
            return SymbolFlagType.Unknown; // other   

        }
        /// <summary>
        /// Empty constructor
        /// </summary>
        public Symbol()
        {
            Initialize();
        }
        /// <summary>
        /// Constructor using id, name and vector i.e. Symbol(1,"NODE VR version", new NodeVector())
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="vector"></param>
        public Symbol(int id, string name, ShapeVector vector)
        {
            // Unlike the empty constructor, this does not call Initialize; it creates a single
            // view that holds the given vector.
            ID = id;
            Name = name;
            Views = new List<ShapeView>();
            Views.Add(new ShapeView());
            Views[0].Vectors.Add(vector);
        }

        #endregion

        #region VS Support Methods

        /// <summary>
        /// Resets the object to the ground state.
        /// </summary>
        public void Initialize()
        {
            Name = string.Empty;
            ID = 0;
            Views = new List<ShapeView>();

        }

        /// <summary>
        /// Disposes the Symbol Objects.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Views are disposed and then cleared; Views must not be null here, or Dispose
                // throws.
                foreach (ShapeView view in Views)
                {
                    view.Dispose();
                }
                Views.Clear();
            }
        }
        #endregion

        #region Class Serialization Support

        /// <summary>
        /// Reads a Symbol record from the project database.
        /// </summary>
        /// <param name="R">ProjectReader object that is connected to the project database.</param>
        public void Read(ProjectReader R)
        {
            R.Assert(R);
            ID = R.ReadInt32();
            Name = R.ReadString();
            // Replaces the list, so any view set before the read is dropped without being
            // disposed.
            Views = R.ReadList<ShapeView>();
        }

        /// <summary>
        /// Writes a Symbol record to the project database.
        /// </summary>
        /// <param name="W">ProjectWriter object that is connected to the project database.</param>
        public int Write(ProjectWriter W)
        {
            int bytes = default(int);
            // Read must consume fields in this same order: ID, name, then views.
            W.BeginWrite(FILEVER);
            W.WriteInt32(ID);
            bytes = W.WriteString(Name);
            bytes += W.WriteList<ShapeView>(Views);
            // Adds 16 to the counted bytes; the ID and the version header are not counted in
            // bytes.
            return (16 + bytes);
        }

        #endregion


        #region Embedded Serialization Support

        /// <summary>
        /// Sets the Views vector with data provided by the embedded database
        /// </summary>
        /// <param name="R">
        /// ProjectReader object that is connected to the project embedded database.
        /// </param>
        public void ReadEmbeddedFormat(ProjectReader R)
        {
            R.Assert(R);
            Name = R.ReadString();
            Views = R.ReadEmbeddedList<ShapeView>();
            // The flag byte stored by WriteEmbeddedFormat is skipped here; the kind is always
            // worked out again from Name by GetFlagType.
            R.ReadByte();
            ID = R.ReadInt32();
        }

        /// <summary>
        /// Write a Symbol record to the embedded database.
        /// </summary>
        /// <param name="W">ProjectWriter object that is connected to the embedded project database.</param>
        public int WriteEmbeddedFormat(ProjectWriter W)
        {
            int bytes = 0;
            // Field order here must match ReadEmbeddedFormat: name, views, flag byte, then ID.
            W.BeginWrite(EmbeddedFILEVER);
            bytes = W.WriteString(Name);
            // The byte count covers only the name and the views; the flag byte and ID are not
            // added to it here.
            bytes += W.WriteEmbeddedList<ShapeView>(Views);
            // The flag is written for other readers of the embedded format and is derived from
            // Name, so renaming a symbol changes the stored byte.
            W.WriteByte((byte) this.GetFlagType());
            W.WriteInt32(ID);
            // Adds 16 to the counted bytes, as Write does, to cover what WriteString and the list
            // writer do not report.
            return bytes + 16;
        }

        #endregion

        #region BASIC METHODS
        /// <summary>
        /// A string override that is the name of the Symbol.
        /// </summary>
        override public string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Get the symbol view.
        /// the current view set is returned if not available set the first view is taken if available
        /// or null is returned.
        /// </summary>
        /// <returns>current view</returns>
        public ShapeView CurrentView
        {
            get
            {
                // The fallback to the first view is cached, so a view added later at index 0 is
                // not picked up until currentView is cleared.
                if (currentView == null)
                {
                    if (Views.Count > 0)
                    {
                        currentView = Views[0];
                    }
                }
                return currentView;
            }
            set
            {
                currentView = value;
            }
        }

        /// <summary>
        /// Draw the Symbol using the appearance specified.
        /// </summary>
        /// <param name="appr">Symbol appearance for the graphical design</param>
        /// <param name="view">Design view layout that supplies the graphics to draw on.</param>
        public void Draw(ObjectAppearance appr, DesignViewLayout view)
        {
            Graphics gc = view.Graphics;
            try
            {
                // The view name comes from the appearance's symbol, which may not be this one; a
                // view with the same name is looked up in this symbol's views.
                string viewName = appr.Symbol.CurrentView.ViewName;
                // This overwrites currentView, so the last drawn view becomes what CurrentView and
                // IsCurrentViewFilled report.
                currentView = Views.Find(x => x.ViewName == viewName);
                if (null == currentView && Views.Count > 0)
                    currentView = Views[0];
                if (null != currentView)
                    currentView.Draw(gc, appr, view);
            }
            catch (Exception)
            {
                // Any failure while drawing, including a null appearance symbol, draws an error
                // marker instead of throwing to the caller.
                Rendering.ErrorOut(gc, Rendering.HighlightFont);
                return;
            }
        }
        /// <summary>A symbol whose current view is filled takes light text on a dark colour.</summary>
        public bool IsColorable => IsCurrentViewFilled();

        /// <summary>
        /// Checks if the current view is Filled or not
        /// </summary>
        /// <returns>Returns true if the current view is a filled symbol, otherwise false</returns>
        public bool IsCurrentViewFilled()
        {
            if (currentView == null)
            {
                if (Views.Count > 0)
                {
                    currentView = Views[0];
                }
            }
            // With no views, this returns false and currentView stays null.
            return currentView != null ? currentView.IsFilled : false;
        }
        /// <summary>
        ///  return if view is filled
        /// </summary>
        /// <param name="viewIndex"></param>
        /// <returns></returns>
        public bool IsViewFilled(int viewIndex)
        {
            // An index out of range returns false instead of throwing.
            if (viewIndex >= Views.Count || viewIndex < 0)
                return false;
            return Views[viewIndex].IsFilled;
        }
        /// <summary>
        /// Import the Symbol from xml using xml reader 
        /// </summary>                
        public bool Import(MlReader mlr, string file)
        {
            // info.xml supplies the name and the ID looked up from it; the other files are only
            // accepted as views when the file name contains "Vector".
            if (file == "info.xml")
            {
                Name = mlr.ReadString(file, "Symbol");
                ID = ProjectLoader.loader.FindSymbolIntID(Name);
                return true;
            }

            if (file.Contains("Vector"))
            {
                // Views accumulate in the order the files are imported, and that order sets which
                // one is the default first view.
                Views.Add(mlr.ReadClassData<ShapeView>(file));
                return true;
            }
            return false;
        }

        private ShapeView currentView = null;

        public class DefaultSymbol : Symbol
        {
            /// <summary>
            /// The default symbol has ID 0 and a single RECTANGLE view.
            /// </summary>
            public DefaultSymbol()
                : base(0, "RECTANGLE", new DefaultVector())
            { }
        }
        #endregion
    }
    #endregion
}
