/*
 * Holds the settings for matching PDEL test result files to project tests: a limits file and type,
 * a match mode, a results attribute or extension, and a rule for tests with several outcomes.
 * Import and WriteXmlValues move these settings to and from project XML. BuildMatches turns each
 * test's name or attribute value into match keys and stores them in TestResultMatches.
 * GetMatchesAt and GetMatchesFromList only read that collection, so BuildMatches must run first.
 * The extension and parser classes at the end convert PdelTestResultsType to and from the strings
 * held in its enum attributes.
 */
#region Using directives

using System;
using System.Xml;
using System.Xml.Serialization;

using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Types;
using EVRALIX.Xml;

#endregion

namespace EVRALIX.Project.Tests.Results {
	internal class PdelTestResultsReference : FileTestResultsTypes {
		private string _limitsFilename;
		private LimitsType _limitsType;
		private PdelTestResultsType _pdelTestResultsType;
		private string _resultsAttribute;
		private string _resultsExtension;
		private PdelMultiOutcomeMatchType _multiOutcomeMatchType;
		/// <summary>
		/// Cleared and refilled on every BuildMatches call, which also creates it if it is null;
		/// the lookup methods read it by hash code.
		/// </summary>
		private TestMatchesCollection TestResultMatches;

		public PdelTestResultsReference() { InitializeLocalVariables(); }

		internal PdelTestResultsReference(TestResultsReference oldreference)
			: base(oldreference) {
			// Only the limits filename and limits type are taken from a PDEL source; a source of
			// any other kind gets the same defaults as the parameterless constructor.
			if (oldreference as PdelTestResultsReference != null) {
				PdelTestResultsReference reference = oldreference as PdelTestResultsReference;
				_limitsFilename = reference.LimitsFilename;
				_limitsType = reference.LimitsType;
			} else {
				InitializeLocalVariables();
			}
		}

		/// <summary>
		/// Sets the match mode to None, all strings to empty and the matches collection to empty,
		/// so a new reference produces no keys until it is configured.
		/// </summary>
		private void InitializeLocalVariables() {
			_limitsFilename = string.Empty;
			_limitsType = default(LimitsType);
			_pdelTestResultsType = PdelTestResultsType.None;
			_resultsAttribute = string.Empty;
			_resultsExtension = string.Empty;
			_multiOutcomeMatchType = default(PdelMultiOutcomeMatchType);
			TestResultMatches = new TestMatchesCollection();
		}

		public override TestResultsType ResultsType { get { return TestResultsType.PDEL; } }

		public string LimitsFilename {
			get { return _limitsFilename; }
			// UpdateRequired is set only when the value really changes, so assigning the current
			// value leaves the reference unmarked. The setters below follow the same pattern.
			set {
				if (_limitsFilename != value) {
					_limitsFilename = value;
					UpdateRequired = true;
				}
			}
		}

		public LimitsType LimitsType {
			get { return _limitsType; }
			set {
				if (_limitsType != value) {
					_limitsType = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Defines the criteria by which the test results are matched with the test.
		/// </summary>
		public PdelTestResultsType PdelTestResultsType {
			get { return _pdelTestResultsType; }
			set {
				if (_pdelTestResultsType != value) {
					_pdelTestResultsType = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// The attribute by which to match test results to the test
		/// </summary>
		public string ResultsAttribute {
			get { return _resultsAttribute; }
			set {
				if (_resultsAttribute != value) {
					_resultsAttribute = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// The extension by which to match test results to the test
		/// </summary>
		public string ResultsExtension {
			get { return _resultsExtension; }
			set {
				if (_resultsExtension != value) {
					_resultsExtension = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// By what criteria to match results when the test has multiple outcomes
		/// </summary>
		public PdelMultiOutcomeMatchType MultiOutcomeMatchType {
			get { return _multiOutcomeMatchType; }
			set {
				if (_multiOutcomeMatchType != value) {
					_multiOutcomeMatchType = value;
					UpdateRequired = true;
				}
			}
		}

		#region XML Serialize/Deserialize

		/// <summary>
		/// Lets the base class try the element first and returns true when either class consumed
		/// it. Fields are assigned directly rather than through the setters, so loading does not
		/// set UpdateRequired.
		/// </summary>
		public override bool Import(MlReader reader, string element) {
			if (base.Import(reader, element)) { return true; }
			if (string.Equals(element, XmlConstants.PDEL_TEST_RESULTS) || string.Equals(element, XmlConstants.PDEL_LIMITS)) {
				try {
					// An unreadable or unknown limits type is swallowed, and _limitsType keeps the
					// value it had before.
					_limitsType = (LimitsType)Enum.Parse(typeof(LimitsType), reader.ReadElementString(XmlConstants.LIMITS_TYPE));
				} catch {
				}
				// The filename is read only when the current element has content, so an empty
				// limits element leaves _limitsFilename unchanged.
				if (!reader.IsEmptyElement) {
					_limitsFilename = DXmlSerialize.FilenameImport(reader, element);
				}
				return true;
			}
			if (string.Equals(element, XmlConstants.PDEL_TEST_RESULTS_TYPE)) {
				// ParseTestResultsType turns any string it does not recognise into None rather
				// than throwing.
				_pdelTestResultsType = PdelTestResultsTypeClass.ParseTestResultsType(DXmlSerialize.FilenameImport(reader, element));
				return true;
			}
			if (string.Equals(element, XmlConstants.PDEL_RESULTS_ATTRIBUTE)) {
				_resultsAttribute = DXmlSerialize.FilenameImport(reader, element);
				return true;
			}
			if (string.Equals(element, XmlConstants.PDEL_RESULTS_EXTENSION)) {
				_resultsExtension = DXmlSerialize.FilenameImport(reader, element);
				return true;
			}
			if (string.Equals(element, XmlConstants.PDEL_MULTI_OUTCOME_MATCH_TYPE)) {
				_multiOutcomeMatchType = PdelMultiOutcomeMatchTypeClass.FromStringValue(DXmlSerialize.FilenameImport(reader, element));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes the attribute or extension element only for the match mode that uses it, so
		/// values held for other modes are not saved.
		/// </summary>
		protected override void WriteXmlValues(XmlWriter writer) {
			base.WriteXmlValues(writer);
			WriteLimits(writer);
			writer.WriteElementString(XmlConstants.PDEL_TEST_RESULTS_TYPE, _pdelTestResultsType.GetStringValue());
			switch (_pdelTestResultsType) {
				case PdelTestResultsType.DefinedFromTestResultByAttribute:
					writer.WriteElementString(XmlConstants.PDEL_RESULTS_ATTRIBUTE, _resultsAttribute);
					break;
				case PdelTestResultsType.DefinedFromTestResultByExtension:
					writer.WriteElementString(XmlConstants.PDEL_RESULTS_EXTENSION, _resultsExtension);
					break;
			}
			writer.WriteElementString(XmlConstants.PDEL_MULTI_OUTCOME_MATCH_TYPE, _multiOutcomeMatchType.GetStringValue());
		}

		private void WriteLimits(XmlWriter writer) {
			writer.WriteStartElement(XmlConstants.PDEL_LIMITS);
			writer.WriteElementString(XmlConstants.LIMITS_TYPE, _limitsType.ToString());
			// The filename is stored as CDATA only when limits are not PdelCriteria and a name is
			// set; with PdelCriteria the name is not saved.
			if (_limitsType != LimitsType.PdelCriteria) {
				if (!string.IsNullOrEmpty(_limitsFilename)) {
					writer.WriteCData(_limitsFilename);
				}
			}
			writer.WriteEndElement();
		}

		#endregion

		#region TestResultsReference Methods

		/// <summary>
		/// Rebuilds all match keys for every test in pd, each added to matches against its test.
		/// The set of keys depends on _pdelTestResultsType, and a None or unknown mode leaves the
		/// collection empty.
		/// </summary>
		public override void BuildMatches(ProjectData pd) {
			base.BuildMatches(pd);
			if (TestResultMatches == null) { TestResultMatches = new TestMatchesCollection(); }
			TestMatchesCollection matches = TestResultMatches;
			matches.Clear();
			bool delimit = DelimitWithLineFeeds;
			string[] delimeters;
			// In line-feed mode lines are split on "\r". Otherwise each character of
			// MatchDelimeter is its own separator, so ",;" splits "a,b;c" into "a", "b" and "c".
			if (delimit) {
				delimeters = new string[] { "\r" };
			} else {
				delimeters = Array.ConvertAll(MatchDelimeter.ToCharArray(), c => c.ToString());
			}
			switch (_pdelTestResultsType) {
				// Keys come from the test name or from the value of the AttributeName attribute,
				// as chosen by IDMatchType.
				case PdelTestResultsType.DefinedFromFromMeasureValues:
					IDMatchType idMatchType = IDMatchType;
					switch (idMatchType) {
						case IDMatchType.TestName:
							foreach (Test test in pd.Tests) { matches.Add(test, test.Name); }
							break;
						case IDMatchType.TestAttribute:
							foreach (Test test in pd.Tests) {
								Attr attr = test.Attributes.Get(AttributeName);
								if (attr != null) {
									if (!string.IsNullOrEmpty(attr.Value)) {
										string s = attr.Value;
										if (UseMatchList) {
											if (delimit) {
												// With line-feed delimiting, '~' becomes '!' and
												// CRLF collapses to CR before splitting on "\r",
												// so each line is added as a separate match.
												s = s.Replace('~', '!').Replace("\r\n", "\r");
											}
											string[] fields = s.Split(delimeters, StringSplitOptions.None);
											// Fields are walked from last to first, so keys are
											// added in reverse order, and empty fields are
											// skipped: "a,,b" adds "b" and then "a".
											for (int i = fields.Length; --i >= 0; ) {
												s = fields[i];
												if (!string.IsNullOrEmpty(s)) { matches.Add(test, s); }
											}
										} else {
											matches.Add(test, s);
										}
									}
								}
							}
							break;
						// FileReference adds no keys.
						case IDMatchType.FileReference: // Not supported
							break;
					}
					break;
				// This mode reads _resultsAttribute instead of AttributeName and does not look at
				// IDMatchType.
				case PdelTestResultsType.DefinedFromTestResultByAttribute:
					foreach (Test test in pd.Tests) {
						Attr attr = test.Attributes.Get(_resultsAttribute);
						if (attr != null) {
							if (!string.IsNullOrEmpty(attr.Value)) {
								string s = attr.Value;
								if (UseMatchList) {
									if (delimit) {
										s = s.Replace('~', '!').Replace("\r\n", "\r");
									}
									string[] fields = s.Split(delimeters, StringSplitOptions.None);
									for (int i = fields.Length; --i >= 0; ) {
										s = fields[i];
										if (!string.IsNullOrEmpty(s)) { matches.Add(test, s); }
									}
								} else {
									matches.Add(test, s);
								}
							}
						}
					}
					break;
				// _resultsExtension is appended to every key. Test "T1" with ".csv" gives
				// "T1.csv", and the list value "a,b" gives "b.csv" and then "a.csv".
				case PdelTestResultsType.DefinedFromTestResultByExtension:
					string name;
					foreach (Test test in pd.Tests) {
						switch (IDMatchType) {
							case IDMatchType.TestName:
								name = test.Name + _resultsExtension;
								matches.Add(test, name);
								break;
							case IDMatchType.TestAttribute:
								Attr attr = test.Attributes.Get(AttributeName);
								if (attr != null) {
									if (!string.IsNullOrEmpty(attr.Value)) {
										name = attr.Value;
										if (UseMatchList) {
											if (delimit) {
												name = name.Replace('~', '!').Replace("\r\n", "\r");
											}
											string[] fields = name.Split(delimeters, StringSplitOptions.None);
											for (int i = fields.Length; --i >= 0; ) {
												name = fields[i];
												if (!string.IsNullOrEmpty(name)) {
													name = name + _resultsExtension;
													matches.Add(test, name);
												}
											}
										} else {
											matches.Add(test, name + _resultsExtension);
										}
									}
								}
								break;
							case IDMatchType.FileReference: // Not supported
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// ordinal is passed straight to FindByHashCode as a hash code, not used as a position in
		/// the collection.
		/// </summary>
		public TestMatches GetMatchesAt(int ordinal) { return TestResultMatches.FindByHashCode(ordinal); }

		/// <summary>
		/// Reads a trailing "#n" and returns the name of the n-th failing outcome, counting from 1
		/// in proc.Outcomes order. For "Volt#2" with outcomes Pass, FailA, Pass, FailB it returns
		/// "FailB". It returns null when '#' is absent, is the first or last character, is followed
		/// by something that is not an integer, or when n is zero, negative or larger than the
		/// number of failing outcomes.
		/// </summary>
		public string FindFailedOutcomeName(TestProcedure proc, string name) {
			int last = name.LastIndexOf('#');
			if (last > 0) {
				if (last == name.Length - 1) {
					return null;
				}
				int value;
				if (int.TryParse(name.Substring(last + 1), out value)) {
					int countFailOutcomes = 0;
					for ( int i = 0, itemCount = proc.Outcomes.Count; i < itemCount; i++) {
						TestOutcome outcome = proc.Outcomes[i];
						if ( !outcome.IsPass) {
							countFailOutcomes++;
							if(countFailOutcomes == value) {
								return outcome.Name;
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Needs the same "#n" suffix but ignores n. It looks up the hash of the text before the
		/// last '#', so "Volt#2" searches for "Volt".GetHashCode(), and it returns null under the
		/// same format conditions as FindFailedOutcomeName.
		/// </summary>
		public TestMatches GetMatchesFromList(string name) {
			int last = name.LastIndexOf('#');
			if (last > 0) {
				if (last == name.Length - 1) {
					return null;
				}
				int value;
				if (int.TryParse(name.Substring(last + 1), out value)) {
					return TestResultMatches.FindByHashCode(name.Substring(0, last).GetHashCode());
				}
			}
			return null;
		}

		#endregion
	}

	#region Enum Extensions

	internal static class PdelTestResultsTypeExtensions {
		/// <summary>
		/// Gets the string value specified in the <seealso cref="StringValueAttribute"/>>.
		/// </summary>
		/// <param name="a">The value.</param>
		/// <returns>The value of the attribute or "" if the attribute wasn't specified.</returns>
		public static string GetStringValue(this PdelTestResultsType a) {
			// Reads StringValueAttribute from the enum field through reflection and returns an
			// empty string when the field has none.
			StringValueAttribute[] attrs = (StringValueAttribute[])(a.GetType().
				GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true));
			return (attrs.Length > 0) ? attrs[0].StringValue : "";
		}

		public static string GetDescription(this PdelTestResultsType a) {
			// Returns the StringValue of the field's DescriptionAttribute, or an empty string when
			// the field has none.
			DescriptionAttribute[] attrs = (DescriptionAttribute[])(a.GetType().
				GetField(a.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true));
			return (attrs.Length > 0) ? attrs[0].StringValue : "";
		}
	}

	internal class PdelTestResultsTypeClass {
		/// <summary>
		/// Converts from the string value to the enum.
		/// </summary>
		/// <param name="a">The string value.</param>
		/// <returns>The matching enum value.</returns>
		public static PdelTestResultsType ParseTestResultsType(string a) {
			// Tests the enum values in declaration order with an ordinal, case-sensitive compare
			// and returns the first match, so two values sharing one string resolve to the earlier
			// one.
			foreach (PdelTestResultsType e in Enum.GetValues(typeof(PdelTestResultsType))) {
				if (string.Equals(e.GetStringValue(), a)) { return e; }
			}
			return PdelTestResultsType.None;
		}

		/// <summary>
		/// Converts from the description value to the enum.
		/// </summary>
		/// <param name="a">The description value.</param>
		/// <returns>The matching enum value.</returns>
		public static PdelTestResultsType ParseTestResultsTypeByDescription(string a) {
			// Same scan against descriptions; a description that matches no value gives None.
			foreach (PdelTestResultsType e in Enum.GetValues(typeof(PdelTestResultsType))) {
				if (string.Equals(e.GetDescription(), a)) { return e; }
			}
			return PdelTestResultsType.None;
		}
	}

	#endregion
}
