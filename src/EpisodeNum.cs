/*
 * Holds an XMLTV episode-num element as six numbers (series, episode and part, each with an
 * optional total) and converts them between the element text and its system attribute. Parsing
 * goes from the constructors, Import and the Value and System setters into the pattern-taking
 * Convert. That method reads the dot-separated xmltv_ns form, or the onscreen form using either
 * the default regexes or regexes built from a caller's template of quoted placeholders such as
 * 'S1'. Writing goes through the out-parameter Convert, used by the Value getter, ToString and
 * Export, which renders the zero-based form, an onscreen template, both joined for debug, or the
 * stored raw text. The numbers are kept one-based with int.MinValue meaning unset, and each
 * xmltv_ns or onscreen parse ends by checking that no number exceeds its total. The raw text stays
 * in the base class beside the numbers; the number setters clear it, so the writers then render
 * from the numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using FENRIREL.common;
using System.Text.RegularExpressions;
using System.Linq;

namespace FENRIREL.common.xmltv
{
    /// <summary>
    /// A episode-num element.
    /// </summary>
    public class EpisodeNum : BaseXmltv_Super
    {
        #region Constants---------------------------------------------

        /// <summary>
        /// System names, as the system attribute gives them.
        /// </summary>
        public const string Xmltv_ns = "xmltv_ns";
        /// <summary>
        /// Onscreen text is free-form, for example "S3 E12", and is read with regexes rather than a
        /// fixed grammar.
        /// </summary>
        public const string Onscreen = "onscreen";
        /// <summary>
        /// Output only: the writer renders both notations for this name, while the parser treats it
        /// like any unknown system and reads nothing.
        /// </summary>
        public const string Debug = "debug";

        /// <summary>
        /// Text placed between the zero-based and the onscreen rendering in the debug output.
        /// </summary>
        private const string Debug_Separator = " | ";
        private const string Empty = "";

        private const string Element_EpisodeNum = "episode-num";
        private const string Attr_System = "system";

        private const string Space = " ";
        private const string Dot = ".";
        private const string Divide = "/";
        /// <summary>
        /// Replaces each space of template text, so the parsed text may hold any amount of
        /// whitespace there, including none.
        /// </summary>
        private const string OptionalSpace_RegexGroup = @"\s*";
        /// <summary>
        /// Used to collapse a run of whitespace in template text to one space before that space
        /// becomes the optional-whitespace group.
        /// </summary>
        private const string Space_RegexGroup = @"\s+";
        /// <summary>
        /// Apostrophe that opens and closes a placeholder; it is stripped when the base digits are
        /// read back out of a placeholder.
        /// </summary>
        private const string Onscreen_Marker = "'";
        /// <summary>
        /// Prefixed to each regex metacharacter found in template literal text, so the text is
        /// matched literally.
        /// </summary>
        private const string Onscreen_RegexEscape = @"\";

        /// <summary>
        /// Finds placeholders in a template: an apostrophe, S, E or P, an optional t for a total,
        /// one or more digits, and a closing apostrophe, for example 'St1'. The digits give the
        /// base the text counts from: a base of 1 writes the stored value as is, while a base of 0
        /// writes it one lower.
        /// </summary>
        private const string Onscreen_Regex = @"(?<suppart>\'[SEP](t){0,1}\d+\')";
        /// <summary>
        /// Matches numbered group names such as "0" and "1", so the loops below skip them and
        /// handle only named groups.
        /// </summary>
        private const string DEFAULT_GROUPS_REGEX = @"^\d+$";
        /// <summary>
        /// Three dot-separated fields, each made of optional digits and an optional "/total" part,
        /// so ".." is accepted with every field empty. Groups 1, 3 and 5 capture the numbers and
        /// groups 2, 4 and 6 capture the totals.
        /// </summary>
        private const string XMLTV_ns_RegExMatch = @"^(\d*)(?:/(\d*)){0,1}\.(\d*)(?:/(\d*)){0,1}\.(\d*)(?:/(\d*)){0,1}$";

        /// <summary>
        /// Pieces that wrap a placeholder into a named capture group: "(?" + "'S1'" + "\d*)" gives
        /// (?'S1'\d*), where the placeholder's apostrophes act as the group-name delimiters.
        /// </summary>
        private const string Onscreen_RegexStart = "(?";
        private const string Onscreen_RegexEnd = @"\d*)";
        /// <summary>
        /// The full-pattern builder uses this start instead, which adds leading optional whitespace
        /// and an unnamed outer group that the closing piece below ends.
        /// </summary>
        private const string Onscreen_RegexCaptureStart = @"\s*((?";
        /// <summary>
        /// Wraps a total's fragment so the whole fragment is optional and text without the total
        /// still matches.
        /// </summary>
        private const string Onscreen_RegexOptionalStart = "(";
        private const string Onscreen_RegexOptionalEnd = "){0,1}";
        private const string Onscreen_RegexCaptureEnd = @")\s*";

        /// <summary>
        /// Splits a capture-group name such as "Et0" into its kind ("Et") and its base digits
        /// ("0").
        /// </summary>
        private const string Onscreen_NumType_RegEx = @"^(?<type>[SEP](t){0,1})(?<base>\d+)$";
        private const string Onscreen_NumType_GroupName = "type";
        private const string Onscreen_NumMod_GroupName = "base";

        /// <summary>
        /// Placeholder kinds: series, series total, episode, episode total, part, part total.
        /// </summary>
        private const string Series_Type = "S";
        private const string SeriesTotal_Type = "St";
        private const string Episode_Type = "E";
        private const string EpisodeTotal_Type = "Et";
        private const string Part_Type = "P";
        private const string PartTotal_Type = "Pt";

        /// <summary>
        /// Placeholder prefixes including the opening apostrophe. Every test checks a total prefix
        /// before the plain one, because "'S" is also the start of "'St".
        /// </summary>
        private const string SeriesTotal_Starts_With = "'St";
        private const string Series_Starts_With = "'S";
        private const string EpisodeTotal_Starts_With = "'Et";
        private const string Episode_Starts_With = "'E";
        private const string PartTotal_Starts_With = "'Pt";
        private const string Part_Starts_With = "'P";

        /// <summary>
        /// Default parse regexes used when no template is given. They are case-sensitive and use a
        /// base of 1, so the captured digits are stored unchanged, for example "S3/5" gives series
        /// 3 and total 5.
        /// </summary>
        private const string Series_RegexGroup = @"S\s*(?'S1'\d*)(\s*/\s*(?'St1'\d*)){0,1}";
        private const string Episode_RegexGroup = @"E\s*(?'E1'\d*)(\s*/\s*(?'Et1'\d*)){0,1}";
        private const string Part_RegexGroup = @"P\s*(?'P1'\d*)(\s*/\s*(?'Pt1'\d*)){0,1}";
        /// <summary>
        /// Dictionary keys for the three default regexes and their match collections.
        /// </summary>
        private const string Onscreen_Series_CaptureGroup = "series";
        private const string Onscreen_Episode_CaptureGroup = "episode";
        private const string Onscreen_Part_CaptureGroup = "parts";
        /// <summary>
        /// Default output template; with a base of 1 throughout, every value is written exactly as
        /// stored.
        /// </summary>
        private const string Onscreen_Default_Val = "S'S1'/'St1' E'E1'/'Et1' P'P1'/'Pt1'";

        /// <summary>
        /// Messages for templates whose placeholders are out of order, thrown as FormatException by
        /// the template scanners.
        /// </summary>
        private const string SeriesTotal_Before_Series_Msg = "'St' is defined befor 'S'";
        private const string Episode_Within_Series_Msg = "'E' seen between 'S' and 'St'";
        private const string EpisodeTotal_Within_Series_Msg = "'Et' seen between 'S' and 'St'";
        private const string Part_Within_Series_Msg = "'P' seen between 'S' and 'St'";
        private const string PartTotal_Within_Series_Msg = "'Pt' seen between 'S' and 'St'";
        private const string EpisodeTotal_Before_Episode_Msg = "'Et' is defined befor 'E'";
        private const string Series_Within_Episode_Msg = "'S' seen between 'E' and 'Et'";
        private const string SeriesTotal_Within_Episode_Msg = "'St' seen between 'E' and 'Et'";
        private const string Part_Within_Episode_Msg = "'P' seen between 'E' and 'Et'";
        private const string PartTotal_Within_Episode_Msg = "'Pt' seen between 'E' and 'Et'";
        private const string PartTotal_Before_Part_Msg = "'Pt' is defined befor 'P'";
        private const string Series_Within_Part_Msg = "'S' seen between 'P' and 'Pt'";
        private const string SeriesTotal_Within_Part_Msg = "'St' seen between 'P' and 'Pt'";
        private const string Episode_Within_Part_Msg = "'E' seen between 'P' and 'Pt'";
        private const string EpisodeTotal_Within_Part_Msg = "'Et' seen between 'P' and 'Pt'";

        /// <summary>
        /// Format strings for parse failures; {0} receives the text being parsed.
        /// </summary>
        private const string Onscreen_Value_InvalidFormat = "Could not find any subpart during parsing episode-num \"{0}\"";
        private const string Onscreen_NumType_InvalidFormat = "Unsupported named regex group ('{0}') in episode-num parsing";
        private const string Onscreen_Pattern_NoMatch = "Could not find pattern during parsing episode-num \"{0}\"";
        private const string Onscreen_SameSeries_NotMatch = "Different series detected during parsing episode-num \"{0}\"";
        private const string Onscreen_SameSeriesTotal_NotMatch = "Different series total detected during parsing episode-num \"{0}\"";
        private const string Onscreen_SameEpisode_NotMatch = "Different episodes detected during parsing episode-num \"{0}\"";
        private const string Onscreen_SameEpisodeTotal_NotMatch = "Different episodes total detected during parsing episode-num \"{0}\"";
        private const string Onscreen_SamePart_NotMatch = "Different parts detected during parsing episode-num \"{0}\"";
        private const string Onscreen_SamePartTotal_NotMatch = "Different parts total detected during parsing episode-num \"{0}\"";
        /// <summary>
        /// Range messages take the text, the number and its total.
        /// </summary>
        private const string Onscreen_SeriesNum_InvalidRange = "\"{0}\" is invalid, serie number ({1}) > series ({2})";
        private const string Onscreen_EpisodeNum_InvalidRange = "\"{0}\" is invalid, episode number ({1}) > episode ({2})";
        private const string Onscreen_PartNum_InvalidRange = "\"{0}\" is invalid, part number ({1}) > parts ({2})";
        private const string Xmltv_ns_Value_InvalidFormat = "\"{0}\" is not a valid xmlt_ns value";

        #endregion


        #region PrivateFields-----------------------------------------

        /// <summary>
        /// Each of the six fields holds a one-based value, with int.MinValue meaning unset.
        /// InitVars and each xmltv_ns parse restore that state.
        /// </summary>
        private int _Series = int.MinValue;

        private int _SeriesTotal = int.MinValue;

        private int _Episode = int.MinValue;

        private int _EpisodeTotal = int.MinValue;

        private int _Part = int.MinValue;

        private int _PartTotal = int.MinValue;

        #endregion


        #region PublicProperties--------------------------------------

        public int Series
        {
            get
            {
                return this._Series;
            }

            set
            {
                // Clearing the raw text makes the Value getter and Export render from the numbers
                // in the element's system, instead of returning stale text.
                base.Value = null;
                this._Series = value;
            }
        }

        public int SeriesTotal
        {
            get
            {
                return this._SeriesTotal;
            }

            set
            {
                base.Value = null;
                this._SeriesTotal = value;
            }
        }

        public int Episode
        {
            get
            {
                return this._Episode;
            }

            set
            {
                base.Value = null;
                this._Episode = value;
            }
        }

        public int EpisodeTotal
        {
            get
            {
                return this._EpisodeTotal;
            }

            set
            {
                base.Value = null;
                this._EpisodeTotal = value;
            }
        }

        public int Part
        {
            get
            {
                return this._Part;
            }

            set
            {
                base.Value = null;
                this._Part = value;
            }
        }

        public int PartTotal
        {
            get
            {
                return this._PartTotal;
            }

            set
            {
                base.Value = null;
                this._PartTotal = value;
            }
        }

        /// <summary>
        /// Share of the six fields that are set, from 0 to 1. For example series 3, its total 5 and
        /// episode 12 give 3 / 6 = 0.5. Only int.MinValue counts as unset, so a zero or negative
        /// value still counts.
        /// </summary>
        public float SubPartsRatio
        {
            get
            {
                float iNom = 0;

                if (int.MinValue != this.Series)
                {
                    iNom++;
                }

                if (int.MinValue != this.SeriesTotal)
                {
                    iNom++;
                }

                if (int.MinValue != this.Episode)
                {
                    iNom++;
                }

                if (int.MinValue != this.EpisodeTotal)
                {
                    iNom++;
                }

                if (int.MinValue != this.Part)
                {
                    iNom++;
                }

                if (int.MinValue != this.PartTotal)
                {
                    iNom++;
                }

                // The count is divided as a double, then narrowed to float.
                return (float)(iNom / 6d);
            }
        }
        public string Value
        {
            get
            {
                // A null system returns the raw base value unchanged, or, once a setter has
                // cleared it, the numbers in the element's own system.
                this.Convert(null, null, out string iAttrVal, out string iVal);
                return iVal;
            }

            set
            {
                // The raw text is stored first and then re-read under the current system. Import
                // swallows parse errors, so after bad text the fields are reset, while the raw
                // text remains and is what the getter returns.
                base.Value = value;
                this.Import(this.GetAttribute(Attr_System), base.Value);
            }
        }

        public string System
        {
            get
            {
                return this.GetAttribute(Attr_System);
            }

            set
            {
                // Changing the system re-reads the stored raw text under the new system. Import
                // resets the fields first, so numbers assigned only through the setters (which
                // cleared the raw text) are not carried over.
                this.SetAttribute(Attr_System, value);

                this.Import(this.GetAttribute(Attr_System), base.Value);
            }
        }
        #endregion


        #region PublicMethods-----------------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="system"></param>
        public EpisodeNum(string value, string system) : base(Element_EpisodeNum, 
                                                                new List<string> { Attr_System }, 
                                                                value, 
                                                                new Dictionary<string, string> { { Attr_System, system } })
        {
            // Import resets the fields itself as well; a failed parse leaves them unset but keeps
            // the given text and system.
            this.InitVars();
            this.Import(system, value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="el"></param>
        public EpisodeNum(XmlElement el) : base(Element_EpisodeNum, 
                                                new List<string> { Attr_System }, 
                                                el)
        {
            // The base class loads the element first, so the parse below can read its text and
            // system attribute through the base.
            this.InitVars();
            this.Import(el);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="attrList"></param>
        public EpisodeNum(string value = null, Dictionary<string, string> attrList = null) : base(Element_EpisodeNum, 
                                                                                                    new List<string> {
                                                                                                            Attr_System }, 
                                                                                                    value, 
                                                                                                    attrList)
        {
            // Stores the text and attributes without parsing, so all fields remain unset until an
            // Import or Convert runs; Parse below depends on this.
            this.InitVars();
        }


        /// <summary>
        /// Parse a XML structure and import all parameters
        /// </summary>
        /// <param name="el"></param>
        public void Import(XmlElement el)
        {
            // The base import has to run first, since the parse reads the attribute and raw text
            // it loads.
            base.Import(el);
            this.InitVars();
            try
            {
                // The pattern is null here, so onscreen text is read with the default regexes.
                this.Convert(this.GetAttribute(Attr_System), base.Value, null);
            }
            catch (ArgumentException)
            {
                // Only ArgumentException, the parsers' error for text that does not fit, is
                // absorbed; it leaves the fields unset.
                this.InitVars();
            }
        }


        /// <summary>
        /// Import a different system
        /// </summary>
        /// <param name="system"></param>
        /// <param name="value"></param>
        /// <param name="pattern"></param>
        public bool Import(string system, string value, string pattern = null)
        {
            bool res = false;
            try
            {
                // Fields are reset first, so an onscreen parse, which only fills fields still at
                // int.MinValue, starts clean and cannot clash with earlier values.
                this.InitVars();
                // Raw text and system are stored before parsing, so they are kept even when the
                // parse fails and the method returns false.
                base.Value = value;
                this.SetAttribute(Attr_System, system);
                // An unknown system parses nothing and throws nothing, so the method returns true
                // with all fields unset.
                this.Convert(system, value, pattern);
                res = true;
            }
            catch (Exception)
            {
                // Any exception, including FormatException from a bad template, ends here and
                // gives false with all fields reset.
                this.InitVars();
            }
            return res;
        }

        /// <summary>
        /// Static function, returns supported attribute list
        /// </summary>
        /// <returns></returns>
        public static List<string> SupportedAttributes()
        {
            return new List<string> { Attr_System };
        }

        /// <summary>
        /// Parse an external value and check if it matches the Xmltv_ns xsd definition
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValidXmltv_ns(string value)
        {
            // The parameterless constructor does no parsing, so the temporary begins with every
            // field unset.
            EpisodeNum tmp = new EpisodeNum();
            try
            {
                // The range check counts too: "1/1.." is rejected because series 2 (the stored
                // one-based value) exceeds total 1, while "0/1.." passes.
                tmp.Convert(Xmltv_ns, value);
                return true;
            }
            catch (ArgumentException)
            { }
            return false;
        }

        /// <summary>
        /// Parse an external value and returns an EpisodeNum
        /// </summary>
        /// <param name="system"></param>
        /// <param name="value"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static EpisodeNum Parse(string system, string value, string pattern = null)
        {
            // A value that does not parse under the system throws the parser's exception.
            EpisodeNum res = new EpisodeNum(value, new Dictionary<string, string> { { Attr_System, system } });
            // The third constructor does not parse, so the conversion is called explicitly here
            // with the caller's template.
            res.Convert(system, value, pattern);
            return res;
        }

        /// <summary>
        /// Parse an external value and returns an EpisodeNum
        /// </summary>
        /// <param name="value"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string system, string value, out EpisodeNum result)
        {
            // Forwards with no template, so onscreen text is read with the default regexes.
            return EpisodeNum.TryParse(system, value, null, out result);
        }

        /// <summary>
        /// Parse an external value and returns an EpisodeNum
        /// </summary>
        /// <param name="value"></param>
        /// <param name="pattern"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string systems, string value, string pattern, out EpisodeNum result)
        {
            bool res = false;
            try
            {
                result = new EpisodeNum();
                // Import catches its own errors, so on a false return the result is still an
                // instance, with its fields unset and the given text and system stored.
                res = result.Import(systems, value, pattern);
            }
            catch (Exception)
            {
                // Reached only if construction itself throws.
                result = null;
            }
            return res;
        }

        /// <summary>
        /// Represents the value with the attribute value system
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // With no system, the stored raw text is returned, or, when a setter has cleared it,
            // the numbers in the element's own system.
            return this.ToString(null, null);
        }

        /// <summary>
        /// Represents the value with the requested value system
        /// </summary>
        /// <param name="system"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public string ToString(string system, string pattern = null)
        {
            // The system argument picks the output notation. Empty or an unknown system returns the
            // raw base value, as the writer below gives it.
            this.Convert(system, pattern, out string iVal, out string iValue);
            return iValue;
        }

        /// <summary>
        /// Export as an XML element
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public XmlElement Export(XmlDocument doc)
        {
            // Passing the Empty constant gives no recognised system, so the raw base value is
            // written back, as the writer below gives it.
            return this.Export(doc, EpisodeNum.Empty, null);
        }

        /// <summary>
        /// Export as an XML element
        /// </summary>
        /// <param name="iDoc"></param>
        /// <param name="system"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public XmlElement Export(XmlDocument iDoc, string system, string pattern = null)
        {
            // Returns null when the base export gives no element, and also, below, when there is
            // no text to write.
            XmlElement el = base.Export(iDoc);
            if (null != el)
            {
                // The element is rebuilt from the numeric fields in the requested notation,
                // replacing the text and the system name set by the base export.
                this.Convert(system, pattern, out string iAttrVal, out string iVal);
                // For example, an onscreen rendering with every field unset is empty, so no
                // element is produced; the xmltv_ns rendering is at least "..", so it always
                // yields an element.
                if(string.IsNullOrWhiteSpace(iVal))
                {
                    el = null;
                }else
                {
                    el.InnerText = iVal;
                    // An empty system name from the writer leaves the attribute set by the base
                    // export untouched.
                    if (!string.IsNullOrWhiteSpace(iAttrVal))
                    {
                        el.SetAttribute(Attr_System, iAttrVal);
                    }
                }
            }
            return el;
        }
        #endregion


        #region PrivateTPLs-------------------------------------------
        /// <summary>
        /// Init all variables to default
        /// </summary>
        private void InitVars()
        {
            this._Series = int.MinValue;
            this._SeriesTotal = int.MinValue;
            this._Episode = int.MinValue;
            this._EpisodeTotal = int.MinValue;
            this._Part = int.MinValue;
            this._PartTotal = int.MinValue;

        }

        /// <summary>
        /// Parse side: selects a parser by the system name after trimming and lowercasing it, so "
        /// XMLTV_NS " is accepted. Parsers fill the fields and throw ArgumentException or
        /// FormatException on bad text.
        /// </summary>
        private void Convert(string aSystem, string aVal, string aPattern = null)
        {
            string tAttrVal = EpisodeNum.Empty;
            if (null != aSystem)
            {
                tAttrVal = aSystem.Trim().ToLowerInvariant();
            }

            switch (tAttrVal)
            {
                case Xmltv_ns:
                    {
                        this.Convert_Xmltv_ns(aVal);
                    }
                    break;

                case Onscreen:
                    {
                        // With no template the three default regexes are used; with one, regexes
                        // built from the template are used instead.
                        if (string.IsNullOrEmpty(aPattern))
                        {
                            this.Convert_Onscreen(aVal,
                                                        EpisodeNum.Series_RegexGroup,
                                                        EpisodeNum.Episode_RegexGroup,
                                                        EpisodeNum.Part_RegexGroup);
                        }
                        else
                        {
                            this.Convert_OnscreenPattern(aVal, aPattern);
                        }
                    }
                    break;

                // Unknown systems, including the debug name, read nothing and raise no error.
                default:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Renders the numeric fields in the requested notation and reports the system name used.
        /// An empty system falls back to the raw base value and the current attribute, or to the
        /// attribute's notation when a setter has cleared the raw value.
        /// </summary>
        private void Convert(string aAttrVal, string aVal, out string aAttrValue, out string iValue)
        {
            if (string.IsNullOrEmpty(aAttrVal))
            {
                // Once a setter has cleared the raw value, the numbers are written in the element's
                // own system.
                aAttrVal = null == base.Value ? this.GetAttribute(Attr_System) ?? EpisodeNum.Empty : EpisodeNum.Empty;
            }

            // Here the name is lowercased but not trimmed, unlike on the parse side.
            switch (aAttrVal.ToLowerInvariant())
            {
                case Xmltv_ns:
                    {
                        iValue = this.Convert_Xmltv_ns();
                        aAttrValue = EpisodeNum.Xmltv_ns;
                    }
                    break;

                case Onscreen:
                    {
                        // The value argument is the output template here; null or empty selects
                        // the default template.
                        iValue = this.Convert_Onscreen(aVal);
                        aAttrValue = EpisodeNum.Onscreen;
                    }
                    break;
                case Debug:
                    {
                        // The combined notation is the zero-based form, a joining constant, then
                        // the onscreen form built from the default template.
                        iValue = this.Convert_Xmltv_ns();
                        // For example series 3 of 5 and episode 12 give "2/5.11. | S3/5 E12".
                        iValue += EpisodeNum.Debug_Separator;
                        iValue += this.Convert_Onscreen(null);
                        aAttrValue = EpisodeNum.Debug;
                    }
                    break;

                default:
                    {
                        // Returns the stored text and system as they are, so this path gives null
                        // text when nothing was stored.
                        iValue = base.Value;
                        aAttrValue = this.GetAttribute(Attr_System);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds regex fragments from an onscreen template, sorting each placeholder into one of three
        /// outputs. Throws FormatException when placeholders appear in a disallowed order.
        /// </summary>
        private bool Convert_Onscreen(string aVal, out string aSeriesRegEx, out string aEpisodeRegEx, out string aPartRegEx)
        {
            aSeriesRegEx = EpisodeNum.Empty;
            aEpisodeRegEx = EpisodeNum.Empty;
            aPartRegEx = EpisodeNum.Empty;

            // Finds each quoted placeholder in the template; a template without any leaves all
            // three outputs empty and still returns true.
            Regex rex = new Regex(EpisodeNum.Onscreen_Regex);
            MatchCollection matches = rex.Matches(aVal);

            if (0 < matches.Count)
            {
                Match matPart = null;
                Match matSeries = null;
                Match matSeriesTotal = null;
                Match matEpisode = null;
                Match matPartTotal = null;
                Match matEpisodeTotal = null;

                foreach (Match mat in matches)
                {
                    // Group names are "0", "1" and "suppart"; the numeric filter leaves only the
                    // named group, so each placeholder is classified once.
                    foreach (string iVal in rex.GetGroupNames())
                    {
                        if ((!Regex.IsMatch(iVal, EpisodeNum.DEFAULT_GROUPS_REGEX))
                            && mat.Groups[iVal].Success)
                        {
                            // When a kind appears more than once, the later occurrence replaces
                            // the earlier one and only that is checked and used.
                            if (mat.Value.StartsWith(EpisodeNum.SeriesTotal_Starts_With))
                            {
                                matSeriesTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Series_Starts_With))
                            {
                                matSeries = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.EpisodeTotal_Starts_With))
                            {
                                matEpisodeTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Episode_Starts_With))
                            {
                                matEpisode = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.PartTotal_Starts_With))
                            {
                                matPartTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Part_Starts_With))
                            {
                                matPart = mat;
                            }
                        }
                    }
                }

                // Order rules: a total must follow its own number, and no other placeholder may
                // fall between a number and its total, so each pair can be built into one
                // contiguous fragment.
                if (null != matSeriesTotal
                    && null != matSeries)
                {

                    if (matSeriesTotal.Index < matSeries.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.SeriesTotal_Before_Series_Msg));
                    }

                    if (null != matEpisode
                        && matEpisode.Index > matSeries.Index
                        && matEpisode.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Episode_Within_Series_Msg));
                    }

                    if (null != matEpisodeTotal
                        && matEpisodeTotal.Index > matSeries.Index
                        && matEpisodeTotal.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.EpisodeTotal_Within_Series_Msg));
                    }

                    if (null != matPart
                        && matPart.Index > matSeries.Index
                        && matPart.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Part_Within_Series_Msg));
                    }

                    if (null != matPartTotal
                        && matPartTotal.Index > matSeries.Index
                        && matPartTotal.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.PartTotal_Within_Series_Msg));
                    }
                }


                // The same rules for the episode pair.
                if (null != matEpisodeTotal
                    && null != matEpisode)
                {

                    if (matEpisodeTotal.Index < matEpisode.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.EpisodeTotal_Before_Episode_Msg));
                    }

                    if (null != matSeries
                        && matSeries.Index > matEpisode.Index
                        && matSeries.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Series_Within_Episode_Msg));
                    }

                    if (null != matSeriesTotal
                        && matSeriesTotal.Index > matEpisode.Index
                        && matSeriesTotal.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.SeriesTotal_Within_Episode_Msg));
                    }

                    if (null != matPart
                        && matPart.Index > matEpisode.Index
                        && matPart.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Part_Within_Episode_Msg));
                    }

                    if (null != matPartTotal
                        && matPartTotal.Index > matEpisode.Index
                        && matPartTotal.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.PartTotal_Within_Episode_Msg));
                    }
                }

                // The same rules for the part pair.
                if (null != matPartTotal
                    && null != matPart)
                {

                    if (matPartTotal.Index < matPart.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.PartTotal_Before_Part_Msg));
                    }

                    if (null != matSeries
                        && matSeries.Index > matPart.Index
                        && matSeries.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Series_Within_Part_Msg));
                    }

                    if (null != matSeriesTotal
                        && matSeriesTotal.Index > matPart.Index
                        && matSeriesTotal.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.SeriesTotal_Within_Part_Msg));
                    }

                    if (null != matEpisode
                        && matEpisode.Index > matPart.Index
                        && matEpisode.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Episode_Within_Part_Msg));
                    }

                    if (null != matEpisodeTotal
                        && matEpisodeTotal.Index > matPart.Index
                        && matEpisodeTotal.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.EpisodeTotal_Within_Part_Msg));
                    }
                }

                // Only the placeholders found are collected and then sorted by position, so
                // literal text can be cut between consecutive ones.
                List<Match> lst = new List<Match>();
                if (null != matSeries)
                {
                    lst.Add(matSeries);
                }
                if (null != matSeriesTotal)
                {
                    lst.Add(matSeriesTotal);
                }
                if (null != matEpisode)
                {
                    lst.Add(matEpisode);
                }
                if (null != matEpisodeTotal)
                {
                    lst.Add(matEpisodeTotal);
                }
                if (null != matPart)
                {
                    lst.Add(matPart);
                }
                if (null != matPartTotal)
                {
                    lst.Add(matPartTotal);
                }

                lst.Sort((a, b) => a.Index.CompareTo(b.Index));

                int iLast = 0;
                foreach (Match mat in lst)
                {
                    // Literal text between the end of the previous placeholder and this one. For
                    // template "S'S1'/'St1' E'E1'" the cuts are "S", "/" and " E", giving
                    // s(?'S1'\d*), (/(?'St1'\d*)){0,1} and \s*e(?'E1'\d*).
                    String tVal = aVal.Substring(iLast, mat.Index - iLast);

                    // Literal text is lowercased and is not regex-escaped in this builder.
                    tVal = tVal.ToLowerInvariant();
                    tVal = tVal.Replace(EpisodeNum.Space, EpisodeNum.OptionalSpace_RegexGroup);
                    tVal += EpisodeNum.Onscreen_RegexStart + mat.Value + EpisodeNum.Onscreen_RegexEnd;

                    if (mat.Value.StartsWith(EpisodeNum.SeriesTotal_Starts_With))
                    {
                        // A total's fragment is made optional, so text without the total still
                        // matches.
                        aSeriesRegEx += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Series_Starts_With))
                    {
                        aSeriesRegEx += tVal;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.EpisodeTotal_Starts_With))
                    {
                        aEpisodeRegEx += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Episode_Starts_With))
                    {
                        aEpisodeRegEx += tVal;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.PartTotal_Starts_With))
                    {
                        aPartRegEx += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Part_Starts_With))
                    {
                        aPartRegEx += tVal;
                    }
                    else
                    {
                        continue;
                    }

                    // Advances past the placeholder, so the next cut starts just after it; text
                    // after the last placeholder is not used.
                    iLast = mat.Index + mat.Value.Length;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors the method above, with the same assignment of prefixes to buckets. Returns false
        /// when the template has no placeholders.
        /// </summary>
        private bool Convert_OnscreenModular(string aVal, out string aSeriesRegEx, out string aEpisodeRegEx, out string aPartRegEx)
        {
            bool res = false;
            aSeriesRegEx = EpisodeNum.Empty;
            aEpisodeRegEx = EpisodeNum.Empty;
            aPartRegEx = EpisodeNum.Empty;
            int iLast = 0;

            Regex rex = new Regex(EpisodeNum.Onscreen_Regex);
            MatchCollection matches = rex.Matches(aVal);

            // With no placeholder the outputs stay empty and the result stays false.
            if (0 < matches.Count)
            {
                Match matSeriesTotal = null;
                Match matSeries = null;
                Match matEpisodeTotal = null;
                Match matPart = null;
                Match matEpisode = null;
                Match matPartTotal = null;

                foreach (Match mat in matches)
                {
                    foreach (string iVal in rex.GetGroupNames())
                    {
                        if ((!Regex.IsMatch(iVal, EpisodeNum.DEFAULT_GROUPS_REGEX))
                            && mat.Groups[iVal].Success)
                        {
                            if (mat.Value.StartsWith(EpisodeNum.SeriesTotal_Starts_With))
                            {
                                matSeriesTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Series_Starts_With))
                            {
                                matSeries = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.EpisodeTotal_Starts_With))
                            {
                                matEpisodeTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Episode_Starts_With))
                            {
                                matEpisode = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.PartTotal_Starts_With))
                            {
                                matPartTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Part_Starts_With))
                            {
                                matPart = mat;
                            }
                        }
                    }
                }

                if (null != matSeriesTotal
                    && null != matSeries)
                {

                    if (matSeriesTotal.Index < matSeries.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.SeriesTotal_Before_Series_Msg));
                    }

                    if (null != matEpisode
                        && matEpisode.Index > matSeries.Index
                        && matEpisode.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Episode_Within_Series_Msg));
                    }

                    if (null != matEpisodeTotal
                        && matEpisodeTotal.Index > matSeries.Index
                        && matEpisodeTotal.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.EpisodeTotal_Within_Series_Msg));
                    }

                    if (null != matPart
                        && matPart.Index > matSeries.Index
                        && matPart.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Part_Within_Series_Msg));
                    }

                    if (null != matPartTotal
                        && matPartTotal.Index > matSeries.Index
                        && matPartTotal.Index < matSeriesTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.PartTotal_Within_Series_Msg));
                    }
                }


                if (null != matEpisodeTotal
                    && null != matEpisode)
                {

                    if (matEpisodeTotal.Index < matEpisode.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.EpisodeTotal_Before_Episode_Msg));
                    }

                    if (null != matSeries
                        && matSeries.Index > matEpisode.Index
                        && matSeries.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Series_Within_Episode_Msg));
                    }

                    if (null != matSeriesTotal
                        && matSeriesTotal.Index > matEpisode.Index
                        && matSeriesTotal.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.SeriesTotal_Within_Episode_Msg));
                    }

                    if (null != matPart
                        && matPart.Index > matEpisode.Index
                        && matPart.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Part_Within_Episode_Msg));
                    }

                    if (null != matPartTotal
                        && matPartTotal.Index > matEpisode.Index
                        && matPartTotal.Index < matEpisodeTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.PartTotal_Within_Episode_Msg));
                    }
                }

                if (null != matPartTotal
                    && null != matPart)
                {

                    if (matPartTotal.Index < matPart.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.PartTotal_Before_Part_Msg));
                    }

                    if (null != matSeries
                        && matSeries.Index > matPart.Index
                        && matSeries.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Series_Within_Part_Msg));
                    }

                    if (null != matSeriesTotal
                        && matSeriesTotal.Index > matPart.Index
                        && matSeriesTotal.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.SeriesTotal_Within_Part_Msg));
                    }

                    if (null != matEpisode
                        && matEpisode.Index > matPart.Index
                        && matEpisode.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.Episode_Within_Part_Msg));
                    }

                    if (null != matEpisodeTotal
                        && matEpisodeTotal.Index > matPart.Index
                        && matEpisodeTotal.Index < matPartTotal.Index)
                    {
                        throw new FormatException(string.Format(EpisodeNum.EpisodeTotal_Within_Part_Msg));
                    }
                }

                List<Match> lst = new List<Match>();
                if (null != matSeries)
                {
                    lst.Add(matSeries);
                }
                if (null != matSeriesTotal)
                {
                    lst.Add(matSeriesTotal);
                }
                if (null != matEpisode)
                {
                    lst.Add(matEpisode);
                }
                if (null != matEpisodeTotal)
                {
                    lst.Add(matEpisodeTotal);
                }
                if (null != matPart)
                {
                    lst.Add(matPart);
                }
                if (null != matPartTotal)
                {
                    lst.Add(matPartTotal);
                }

                // Sorting by position lets consecutive literal text be cut between placeholders.
                lst.Sort((a, b) => a.Index.CompareTo(b.Index));

                foreach (Match mat in lst)
                {
                    String tVal = aVal.Substring(iLast, mat.Index - iLast);

                    tVal = tVal.ToLowerInvariant();
                    tVal = tVal.Replace(EpisodeNum.Space, EpisodeNum.OptionalSpace_RegexGroup);
                    tVal += EpisodeNum.Onscreen_RegexStart + mat.Value + EpisodeNum.Onscreen_RegexEnd;

                    if (mat.Value.StartsWith(EpisodeNum.SeriesTotal_Starts_With))
                    {
                        aSeriesRegEx += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Series_Starts_With))
                    {
                        aSeriesRegEx += tVal;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.EpisodeTotal_Starts_With))
                    {
                        aEpisodeRegEx += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Episode_Starts_With))
                    {
                        aEpisodeRegEx += tVal;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.PartTotal_Starts_With))
                    {
                        aPartRegEx += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Part_Starts_With))
                    {
                        aPartRegEx += tVal;
                    }
                    else
                    {
                        continue;
                    }

                    // Moves the cut start past this placeholder.
                    iLast = mat.Index + mat.Value.Length;
                }
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Builds one complete regex from a template, with literal text escaped and each
        /// placeholder turned into a named capture group. Returns false when the template has no
        /// placeholder. It does not run the order checks, which Convert_OnscreenPattern gets from
        /// the other scanner.
        /// </summary>
        private bool Convert_Onscreen(string aVal, out string aValue)
        {
            bool res = false;
            aValue = EpisodeNum.Empty;

            Regex rex = new Regex(EpisodeNum.Onscreen_Regex);
            MatchCollection matches = rex.Matches(aVal);

            if (0 < matches.Count)
            {
                Match matSeries = null;
                Match matSeriesTotal = null;
                Match matPart = null;
                Match matEpisode = null;
                Match matPartTotal = null;
                Match matEpisodeTotal = null;

                foreach (Match mat in matches)
                {
                    foreach (string iVal in rex.GetGroupNames())
                    {
                        if ((!Regex.IsMatch(iVal, EpisodeNum.DEFAULT_GROUPS_REGEX))
                            && mat.Groups[iVal].Success)
                        {
                            if (mat.Value.StartsWith(EpisodeNum.SeriesTotal_Starts_With))
                            {
                                matSeriesTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Series_Starts_With))
                            {
                                matSeries = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.EpisodeTotal_Starts_With))
                            {
                                matEpisodeTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Episode_Starts_With))
                            {
                                // As above, a repeated kind keeps only its last occurrence.
                                matEpisode = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.PartTotal_Starts_With))
                            {
                                matPartTotal = mat;
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Part_Starts_With))
                            {
                                matPart = mat;
                            }
                        }
                    }
                }

                List<Match> lst = new List<Match>();
                if (null != matSeries)
                {
                    lst.Add(matSeries);
                }
                if (null != matSeriesTotal)
                {
                    lst.Add(matSeriesTotal);
                }
                if (null != matEpisode)
                {
                    lst.Add(matEpisode);
                }
                if (null != matEpisodeTotal)
                {
                    lst.Add(matEpisodeTotal);
                }
                if (null != matPart)
                {
                    lst.Add(matPart);
                }
                if (null != matPartTotal)
                {
                    lst.Add(matPartTotal);
                }

                lst.Sort((a, b) => a.Index.CompareTo(b.Index));

                int iLast = 0;
                for (int i = 0; i < lst.Count; i++)
                {
                    var mat = lst[i];
                    string tVal = aVal.Substring(iLast, mat.Index - iLast);

                    // Backslash is escaped first, so the backslashes added for the later
                    // characters are not escaped a second time.
                    char[] chars = { '\\', '*', '+', '?', '|', '{', '}', '[', ']', '(', ')', '^', '$', '.', '#' };
                    foreach (var c in chars)
                    {
                        tVal = tVal.Replace(c.ToString(), EpisodeNum.Onscreen_RegexEscape + c.ToString());
                    }

                    // Runs of whitespace collapse to one space, and that space then becomes \s*,
                    // so "S  E" and "S E" in a template both accept any spacing.
                    tVal = Regex.Replace(tVal, EpisodeNum.Space_RegexGroup, EpisodeNum.Space);
                    tVal = tVal.Replace(EpisodeNum.Space, EpisodeNum.OptionalSpace_RegexGroup);

                    // Adds optional whitespace and opens an unnamed outer group around the named
                    // group, for example \s*((?'S1'\d*). The unnamed group gets a number, which
                    // the parser skips.
                    tVal += EpisodeNum.Onscreen_RegexCaptureStart + mat.Value + EpisodeNum.Onscreen_RegexEnd;

                    // Only the last placeholder also takes the template's trailing text, so text
                    // after it has to match as well.
                    if (lst.Count - 1 == i)
                    {
                        string tVal2 = aVal.Substring(mat.Index + mat.Value.Length);
                        foreach (var c in chars)
                        {
                            tVal2 = tVal2.Replace(c.ToString(), EpisodeNum.Onscreen_RegexEscape + c.ToString());
                        }
                        // Trailing text gets the same escaping and whitespace handling as the text
                        // before placeholders.
                        tVal2 = Regex.Replace(tVal2, EpisodeNum.Space_RegexGroup, EpisodeNum.Space);
                        tVal2 = tVal2.Replace(EpisodeNum.Space, EpisodeNum.OptionalSpace_RegexGroup);

                        tVal += tVal2;
                    }

                    // Closes the outer group and allows trailing whitespace. For "S'S1' E'E1'" the
                    // full result is S\s*((?'S1'\d*))\s*\s*E\s*((?'E1'\d*))\s*, which with case
                    // ignored reads "s3 e12" as series 3 and episode 12.
                    tVal += EpisodeNum.Onscreen_RegexCaptureEnd;

                    if (mat.Value.StartsWith(EpisodeNum.SeriesTotal_Starts_With))
                    {
                        // Totals are optional here as well.
                        aValue += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Series_Starts_With))
                    {
                        aValue += tVal;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.EpisodeTotal_Starts_With))
                    {
                        aValue += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Episode_Starts_With))
                    {
                        aValue += tVal;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.PartTotal_Starts_With))
                    {
                        aValue += EpisodeNum.Onscreen_RegexOptionalStart + tVal + EpisodeNum.Onscreen_RegexOptionalEnd;
                    }
                    else if (mat.Value.StartsWith(EpisodeNum.Part_Starts_With))
                    {
                        aValue += tVal;
                    }
                    else
                    {
                        continue;
                    }

                    iLast = mat.Index + mat.Value.Length;
                }
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Parses text against a caller's onscreen template. Only fields still unset get filled, so
        /// callers reset them first; conflicts and range errors throw ArgumentException, and
        /// template order errors throw FormatException.
        /// </summary>
        private void Convert_OnscreenPattern(string iVal, string aPattern)
        {
            string tRegEx;
            // Run for its order checks alone: a total before its number throws.
            this.Convert_Onscreen(aPattern, out _, out _, out _);
            // A template without any placeholder parses nothing and throws nothing, leaving the
            // fields as they were.
            if (this.Convert_Onscreen(aPattern, out tRegEx))
            {
                this.Convert_Onscreen(iVal, tRegEx);
            }
        }


        /// <summary>
        /// Parses onscreen text with three separate regexes for series, episode and parts. Each is
        /// matched over the whole text on its own, so the three can appear in any order. At least
        /// one regex must match something.
        /// </summary>
        private void Convert_Onscreen(string iVal, string aRegEx1, string aRegEx2, string aRegEx3)
        {
            bool bFound = false;

            Dictionary<string, Regex> rexList = new Dictionary<string, Regex>();
            Dictionary<string, MatchCollection> matchList = new Dictionary<string, MatchCollection>();

            // These regexes are built without IgnoreCase, so the default ones need capital S, E
            // and P.
            rexList.Add(EpisodeNum.Onscreen_Series_CaptureGroup, new Regex(aRegEx1));
            rexList.Add(EpisodeNum.Onscreen_Episode_CaptureGroup, new Regex(aRegEx2));
            rexList.Add(EpisodeNum.Onscreen_Part_CaptureGroup, new Regex(aRegEx3));

            matchList.Add(EpisodeNum.Onscreen_Series_CaptureGroup, rexList[EpisodeNum.Onscreen_Series_CaptureGroup].Matches(iVal));
            matchList.Add(EpisodeNum.Onscreen_Episode_CaptureGroup, rexList[EpisodeNum.Onscreen_Episode_CaptureGroup].Matches(iVal));
            matchList.Add(EpisodeNum.Onscreen_Part_CaptureGroup, rexList[EpisodeNum.Onscreen_Part_CaptureGroup].Matches(iVal));

            foreach (var mc in matchList)
            {
                if (mc.Value.Count > 0)
                {
                    bFound = true;
                    break;
                }
            }

            // Thrown when none of the three regexes matches anywhere in the text.
            if (!bFound)
            {
                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_Value_InvalidFormat, iVal));
            }

            foreach (var mc in matchList)
            {
                foreach (Match iMatch in mc.Value)
                {
                    // Every named group that captured is handled, whichever of the three regexes
                    // produced it.
                    foreach (string iKey in rexList[mc.Key].GetGroupNames())
                    {
                        if ((iMatch.Groups[iKey].Success) && (!Regex.IsMatch(iKey, EpisodeNum.DEFAULT_GROUPS_REGEX)))
                        {
                            // The group name gives the field and base, for example "Et1" is
                            // episode total with base 1; a name in any other form throws
                            // FormatException.
                            Match iMatch2 = Regex.Match(iKey, EpisodeNum.Onscreen_NumType_RegEx);

                            if (!iMatch2.Success)
                            {
                                throw new FormatException(string.Format(EpisodeNum.Onscreen_NumType_InvalidFormat, iKey));
                            }

                            int tMod = int.Parse(iMatch2.Groups[EpisodeNum.Onscreen_NumMod_GroupName].Value);

                            // Maps the kind to 1 to 6: series, series total, episode, episode
                            // total, part, part total.
                            int tOnscreenType = 0;

                            string tValType = iMatch2.Groups[EpisodeNum.Onscreen_NumType_GroupName].Value;

                            switch (tValType)
                            {
                                case EpisodeNum.Series_Type:
                                    {
                                        tOnscreenType = 1;
                                    }
                                    break;
                                case EpisodeNum.SeriesTotal_Type:
                                    {
                                        tOnscreenType = 2;
                                    }
                                    break;
                                case EpisodeNum.Episode_Type:
                                    {
                                        tOnscreenType = 3;
                                    }
                                    break;
                                case EpisodeNum.EpisodeTotal_Type:
                                    {
                                        tOnscreenType = 4;
                                    }
                                    break;
                                case EpisodeNum.Part_Type:
                                    {
                                        tOnscreenType = 5;
                                    }
                                    break;
                                case EpisodeNum.PartTotal_Type:
                                    {
                                        tOnscreenType = 6;
                                    }
                                    break;
                            }

                            switch (tOnscreenType)
                            {
                                case 1:
                                    {
                                        int tVal;
                                        // An empty capture (\d* matched nothing) or a number too
                                        // large for int fails TryParse and is skipped without
                                        // error.
                                        if (int.TryParse(iMatch.Groups[iKey].Value, out tVal))
                                        {
                                            // Converts from the template's base to the one-based
                                            // stored value: with base 0 a written 4 is stored as
                                            // 5, and with base 1 it stays 4.
                                            tVal = tVal + (1 - tMod);
                                            // The first value for a field is stored; a later match
                                            // that yields the same number is accepted, so a
                                            // repeated "S3" is fine.
                                            if (int.MinValue == this._Series)
                                            {
                                                this._Series = tVal;
                                            }
                                            else if (tVal != this._Series)
                                            {
                                                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameSeries_NotMatch, iVal));
                                            }
                                        }
                                    }
                                    break;
                                case 2:
                                    {
                                        int tVal;
                                        if (int.TryParse(iMatch.Groups[iKey].Value, out tVal))
                                        {
                                            tVal = tVal + (1 - tMod);
                                            if (int.MinValue == this._SeriesTotal)
                                            {
                                                this._SeriesTotal = tVal;
                                            }
                                            else if (tVal != this._SeriesTotal)
                                            {
                                                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameSeriesTotal_NotMatch, iVal));
                                            }
                                        }
                                    }
                                    break;
                                case 3:
                                    {
                                        int tVal;
                                        if (int.TryParse(iMatch.Groups[iKey].Value, out tVal))
                                        {
                                            tVal = tVal + (1 - tMod);
                                            if (int.MinValue == this._Episode)
                                            {
                                                this._Episode = tVal;
                                            }
                                            else if (tVal != this._Episode)
                                            {
                                                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameEpisode_NotMatch, iVal));
                                            }
                                        }
                                    }
                                    break;
                                case 4:
                                    {
                                        int tVal;
                                        if (int.TryParse(iMatch.Groups[iKey].Value, out tVal))
                                        {
                                            tVal = tVal + (1 - tMod);
                                            if (int.MinValue == this._EpisodeTotal)
                                            {
                                                this._EpisodeTotal = tVal;
                                            }
                                            else if (tVal != this._EpisodeTotal)
                                            {
                                                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameEpisodeTotal_NotMatch, iVal));
                                            }
                                        }
                                    }
                                    break;
                                case 5:
                                    {
                                        int tVal;
                                        if (int.TryParse(iMatch.Groups[iKey].Value, out tVal))
                                        {
                                            tVal = tVal + (1 - tMod);
                                            if (int.MinValue == this._Part)
                                            {
                                                this._Part = tVal;
                                            }
                                            else if (tVal != this._Part)
                                            {
                                                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SamePart_NotMatch, iVal));
                                            }
                                        }
                                    }
                                    break;
                                case 6:
                                    {
                                        int tVal;
                                        if (int.TryParse(iMatch.Groups[iKey].Value, out tVal))
                                        {
                                            tVal = tVal + (1 - tMod);
                                            if (int.MinValue == this._PartTotal)
                                            {
                                                this._PartTotal = tVal;
                                            }
                                            else if (tVal != this._PartTotal)
                                            {
                                                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SamePartTotal_NotMatch, iVal));
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Called after all matches are read, so a number and its total are compared only once
            // both are known.
            this.VerifyRanges(iVal);
        }

        /// <summary>
        /// Parses text with a regex built from a template, ignoring case, and fills the six fields
        /// from its named groups in the same way as the default parser.
        /// </summary>
        private void Convert_Onscreen(string iVal, string aRegEx)
        {
            Regex rex = new Regex(aRegEx, RegexOptions.IgnoreCase);
            MatchCollection matches = rex.Matches(iVal);
            // Thrown when the template regex does not match anywhere in the text.
            if (0 >= matches.Count)
            {
                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_Pattern_NoMatch, iVal));
            }

            foreach (Match mat in matches)
            {
                // Group names include the numbered outer groups added by the builder; the numeric
                // filter skips them.
                foreach (string iKey in rex.GetGroupNames())
                {
                    if ((mat.Groups[iKey].Success) && (!Regex.IsMatch(iKey, EpisodeNum.DEFAULT_GROUPS_REGEX)))
                    {
                        // A group name outside the six kinds with digits throws FormatException.
                        Match iMatch2 = Regex.Match(iKey, EpisodeNum.Onscreen_NumType_RegEx);

                        if (!iMatch2.Success)
                        {
                            throw new FormatException(string.Format(EpisodeNum.Onscreen_NumType_InvalidFormat, iKey));
                        }

                        int tMod = int.Parse(iMatch2.Groups[EpisodeNum.Onscreen_NumMod_GroupName].Value);

                        int tOnscreenType = 0;

                        string tValType = iMatch2.Groups[EpisodeNum.Onscreen_NumType_GroupName].Value;

                        switch (tValType)
                        {
                            case EpisodeNum.Series_Type:
                                {
                                    tOnscreenType = 1;
                                }
                                break;
                            case EpisodeNum.SeriesTotal_Type:
                                {
                                    tOnscreenType = 2;
                                }
                                break;
                            case EpisodeNum.Episode_Type:
                                {
                                    tOnscreenType = 3;
                                }
                                break;
                            case EpisodeNum.EpisodeTotal_Type:
                                {
                                    tOnscreenType = 4;
                                }
                                break;
                            case EpisodeNum.Part_Type:
                                {
                                    tOnscreenType = 5;
                                }
                                break;
                            case EpisodeNum.PartTotal_Type:
                                {
                                    tOnscreenType = 6;
                                }
                                break;
                        }

                        switch (tOnscreenType)
                        {
                            case 1:
                                {
                                    int tVal;
                                    // Empty or too-large captures fail TryParse and are skipped.
                                    if (int.TryParse(mat.Groups[iKey].Value, out tVal))
                                    {
                                        // Shifts from the template's base to the stored one-based
                                        // value, as in the default parser.
                                        tVal = tVal + (1 - tMod);
                                        if (int.MinValue == this._Series)
                                        {
                                            this._Series = tVal;
                                        }
                                        else if (tVal != this._Series)
                                        {
                                            throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameSeries_NotMatch, iVal));
                                        }
                                    }
                                }
                                break;
                            case 2:
                                {
                                    int tVal;
                                    if (int.TryParse(mat.Groups[iKey].Value, out tVal))
                                    {
                                        tVal = tVal + (1 - tMod);
                                        if (int.MinValue == this._SeriesTotal)
                                        {
                                            this._SeriesTotal = tVal;
                                        }
                                        else if (tVal != this._SeriesTotal)
                                        {
                                            throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameSeriesTotal_NotMatch, iVal));
                                        }
                                    }
                                }
                                break;
                            case 3:
                                {
                                    int tVal;
                                    if (int.TryParse(mat.Groups[iKey].Value, out tVal))
                                    {
                                        tVal = tVal + (1 - tMod);
                                        if (int.MinValue == this._Episode)
                                        {
                                            this._Episode = tVal;
                                        }
                                        else if (tVal != this._Episode)
                                        {
                                            throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameEpisode_NotMatch, iVal));
                                        }
                                    }
                                }
                                break;
                            case 4:
                                {
                                    int tVal;
                                    if (int.TryParse(mat.Groups[iKey].Value, out tVal))
                                    {
                                        tVal = tVal + (1 - tMod);
                                        if (int.MinValue == this._EpisodeTotal)
                                        {
                                            this._EpisodeTotal = tVal;
                                        }
                                        else if (tVal != this._EpisodeTotal)
                                        {
                                            throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SameEpisodeTotal_NotMatch, iVal));
                                        }
                                    }
                                }
                                break;
                            case 5:
                                {
                                    int tVal;
                                    if (int.TryParse(mat.Groups[iKey].Value, out tVal))
                                    {
                                        tVal = tVal + (1 - tMod);
                                        if (int.MinValue == this._Part)
                                        {
                                            this._Part = tVal;
                                        }
                                        else if (tVal != this._Part)
                                        {
                                            throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SamePart_NotMatch, iVal));
                                        }
                                    }
                                }
                                break;
                            case 6:
                                {
                                    int tVal;
                                    if (int.TryParse(mat.Groups[iKey].Value, out tVal))
                                    {
                                        tVal = tVal + (1 - tMod);
                                        if (int.MinValue == this._PartTotal)
                                        {
                                            this._PartTotal = tVal;
                                        }
                                        else if (tVal != this._PartTotal)
                                        {
                                            throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SamePartTotal_NotMatch, iVal));
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            // Range checking runs once all matches are stored.
            this.VerifyRanges(iVal);
        }

        /// <summary>
        /// Rejects a number above its total, for example series 5 with total 4. A pair is checked
        /// only when both values are zero or more, so unset fields, and negative ones from a high
        /// base, are never compared.
        /// </summary>
        private void VerifyRanges(string iVal)
        {
            if (0 <= this._SeriesTotal
               && 0 <= this._Series
               && this._Series > this._SeriesTotal)
            {
                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_SeriesNum_InvalidRange, iVal, this._Series, this._SeriesTotal));
            }

            if (0 <= this._EpisodeTotal
               && 0 <= this._Episode
               && this._Episode > this._EpisodeTotal)
            {
                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_EpisodeNum_InvalidRange, iVal, this._Episode, this._EpisodeTotal));
            }

            if (0 <= this._PartTotal
               && 0 <= this._Part
               && this._Part > this._PartTotal)
            {
                throw new ArgumentException(string.Format(EpisodeNum.Onscreen_PartNum_InvalidRange, iVal, this._Part, this._PartTotal));
            }
        }

        /// <summary>
        /// Reads the zero-based xmltv_ns form, for example "2/5.11/24.0" gives series 3 of 5,
        /// episode 12 of 24 and part 1. Numbers are stored plus one, totals as written, and empty
        /// fields stay unset.
        /// </summary>
        private void Convert_Xmltv_ns(string aVal)
        {
            // Only plain space characters are removed before matching; the regex requires exactly
            // two dots.
            Match matches = Regex.Match(aVal.Replace(EpisodeNum.Space, EpisodeNum.Empty), EpisodeNum.XMLTV_ns_RegExMatch);

            if (!matches.Success)
            {
                // On failure the system attribute is switched to the onscreen notation before
                // throwing. Callers that catch the error are left with that attribute.
                this.SetAttribute(Attr_System, EpisodeNum.Onscreen);

                throw new ArgumentException(string.Format(EpisodeNum.Xmltv_ns_Value_InvalidFormat, aVal));
            }

            // Fields are reset here, so this parser does not depend on its caller resetting them.
            this._Series = int.MinValue;
            this._SeriesTotal = int.MinValue;
            this._Episode = int.MinValue;
            this._EpisodeTotal = int.MinValue;
            this._Part = int.MinValue;
            this._PartTotal = int.MinValue;

            // TryParse writes 0 into the field when it fails, so the field is put back to
            // int.MinValue; an empty group or a number too large for int ends up unset.
            if (!int.TryParse(matches.Groups[1].Value, out this._Series))
            {
                this._Series = int.MinValue;
            }
            else
            {
                // Converts the zero-based number to the stored one-based value; totals below are
                // counts and are kept as written.
                this._Series++;
            }

            if (!int.TryParse(matches.Groups[2].Value, out this._SeriesTotal))
            {
                this._SeriesTotal = int.MinValue;
            }

            if (!int.TryParse(matches.Groups[3].Value, out this._Episode))
            {
                this._Episode = int.MinValue;
            }
            else
            {
                this._Episode++;
            }

            if (!int.TryParse(matches.Groups[4].Value, out this._EpisodeTotal))
            {
                this._EpisodeTotal = int.MinValue;
            }

            if (!int.TryParse(matches.Groups[5].Value, out this._Part))
            {
                this._Part = int.MinValue;
            }
            else
            {
                this._Part++;
            }

            if (!int.TryParse(matches.Groups[6].Value, out this._PartTotal))
            {
                this._PartTotal = int.MinValue;
            }

            // The check uses the stored values, so "5/3.." fails because series 6 exceeds total 3.
            this.VerifyRanges(aVal);
        }

        /// <summary>
        /// Writes the zero-based form: each number above 0 is written minus one, each total above 0
        /// after a slash, and the two dots always appear. Series 3 of 5 and episode 12 give
        /// "2/5.11."; with nothing set the result is "..".
        /// </summary>
        private string Convert_Xmltv_ns()
        {
            String res = EpisodeNum.Empty;

            if (0 < this._Series)
            {
                res += (this._Series - 1).ToString();
            }
            if (0 < this._SeriesTotal)
            {
                res += EpisodeNum.Divide + this._SeriesTotal.ToString();
            }

            res += EpisodeNum.Dot;

            if (0 < this._Episode)
            {
                res += (this._Episode - 1).ToString();
            }
            if (0 < this._EpisodeTotal)
            {
                res += EpisodeNum.Divide + this._EpisodeTotal.ToString();
            }

            res += EpisodeNum.Dot;

            if (0 < this._Part)
            {
                res += (this._Part - 1).ToString();
            }
            if (0 < this._PartTotal)
            {
                res += EpisodeNum.Divide + this._PartTotal.ToString();
            }

            return res;
        }

        /// <summary>
        /// Fills an onscreen template with the current numbers. An empty template falls back to the
        /// default one. A placeholder whose field is unset is dropped together with the literal
        /// text before it.
        /// </summary>
        private string Convert_Onscreen(string aVal = null)
        {
            String res = EpisodeNum.Empty;
            if (string.IsNullOrEmpty(aVal))
            {
                aVal = EpisodeNum.Onscreen_Default_Val;
            }

            Regex rex = new Regex(EpisodeNum.Onscreen_Regex);
            MatchCollection matches = rex.Matches(aVal);
            if (0 < matches.Count)
            {
                // Placeholders are taken in template order, and iLast marks where the next piece
                // of literal text starts.
                int iLast = 0;
                List<Match> lst = matches.Cast<Match>().Select(m => m).ToList();
                lst.Sort((a, b) => a.Index.CompareTo(b.Index));

                foreach (Match mat in lst)
                {
                    // Literal text since the previous placeholder, which is written only if this
                    // placeholder's field is set.
                    string tVal = aVal.Substring(iLast, mat.Index - iLast);
                    foreach (string iKey in rex.GetGroupNames())
                    {
                        // Only the named group passes the filter, so each placeholder is handled
                        // once.
                        if ((!Regex.IsMatch(iKey, EpisodeNum.DEFAULT_GROUPS_REGEX))
                            && mat.Groups[iKey].Success)
                        {
                            if (mat.Value.StartsWith(EpisodeNum.SeriesTotal_Starts_With))
                            {
                                // Fields at zero or above are written; the unset marker skips the
                                // placeholder and its leading text.
                                if (0 <= this._SeriesTotal)
                                {
                                    // The base digits are what remain after removing the
                                    // apostrophes and the kind letters, for example "1" from
                                    // 'St1'.
                                    string tMod = mat.Value.Replace(EpisodeNum.Onscreen_Marker, EpisodeNum.Empty).Replace(EpisodeNum.SeriesTotal_Type, EpisodeNum.Empty);
                                    // Writes the stored value shifted to the template's base:
                                    // value - (1 - base), so base 1 writes it as is and base 0
                                    // writes one less.
                                    res += tVal + (this._SeriesTotal - (1 - int.Parse(tMod))).ToString();
                                }
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Series_Starts_With))
                            {
                                if (0 <= this._Series)
                                {
                                    string tMod = mat.Value.Replace(EpisodeNum.Onscreen_Marker, EpisodeNum.Empty).Replace(EpisodeNum.Series_Type, EpisodeNum.Empty);
                                    res += tVal + (this._Series - (1 - int.Parse(tMod))).ToString();
                                }
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.EpisodeTotal_Starts_With))
                            {
                                if (0 <= this._EpisodeTotal)
                                {
                                    string tMod = mat.Value.Replace(EpisodeNum.Onscreen_Marker, EpisodeNum.Empty).Replace(EpisodeNum.EpisodeTotal_Type, EpisodeNum.Empty);
                                    res += tVal + (this._EpisodeTotal - (1 - int.Parse(tMod))).ToString();
                                }
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Episode_Starts_With))
                            {
                                if (0 <= this._Episode)
                                {
                                    string tMod = mat.Value.Replace(EpisodeNum.Onscreen_Marker, EpisodeNum.Empty).Replace(EpisodeNum.Episode_Type, EpisodeNum.Empty);
                                    res += tVal + (this._Episode - (1 - int.Parse(tMod))).ToString();
                                }
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.PartTotal_Starts_With))
                            {
                                if (0 <= this._PartTotal)
                                {
                                    string tMod = mat.Value.Replace(EpisodeNum.Onscreen_Marker, EpisodeNum.Empty).Replace(EpisodeNum.PartTotal_Type, EpisodeNum.Empty);
                                    res += tVal + (this._PartTotal - (1 - int.Parse(tMod))).ToString();
                                }
                            }
                            else if (mat.Value.StartsWith(EpisodeNum.Part_Starts_With))
                            {
                                if (0 <= this._Part)
                                {
                                    string tMod = mat.Value.Replace(EpisodeNum.Onscreen_Marker, EpisodeNum.Empty).Replace(EpisodeNum.Part_Type, EpisodeNum.Empty);
                                    res += tVal + (this._Part - (1 - int.Parse(tMod))).ToString();
                                }
                            }
                        }
                    }
                    // Moves past the placeholder whether or not it was written. With the default
                    // template, series 3 of 5 and episode 12 give "S3/5 E12", and the "/", " P"
                    // and "/" before the unset fields are dropped.
                    iLast = mat.Index + mat.Value.Length;
                }
                // Text after the last placeholder is never written, and surrounding whitespace is
                // trimmed.
                res = res.Trim();
            }
            return res;
        }

        #endregion


    }
}
