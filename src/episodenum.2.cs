/*
 * Holds one XMLTV episode-num value as six integers: series, episode and part, each with an
 * optional total. int.MinValue marks a field as unset, and numbers are kept one-based. Text enters
 * through Import, Parse or TryParse, which reset the fields with _Init and route by system name:
 * xmltv_ns goes through a fixed regex, while onscreen uses either three built-in section regexes
 * or one regex built from a caller's pattern of quoted tokens such as 'S1' and 'Et0'. Every parser
 * that reads numbers finishes with _ImportValidate, which rejects a number above its total. The
 * imported system and text are kept, so output echoes them until a numeric setter clears the text;
 * after that the numbers are formatted by _ToXmltv_ns or _ToOnscreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace FENRIREL.common.xmltv
{
    /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
    public class episodenum : BaseXmltv_Element
    {
        /// <remarks>
        /// ?for reimport?
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </remarks>
        private string _InputSystem;

        /// <remarks>
        /// ?for reimport?
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </remarks>
        private string _InputValue;

        /// <summary>
        /// std_unit_scheme_name
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </summary>
        private string _OutputSystem;

        /// <summary>
        /// unit_num
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </summary>
        /// <remarks>1st part separated by . : series - 1, supports '/' and decimal part but they will be forgot</remarks>
        private int _Series;
        /// <summary>
        /// Plain stored values that _Init resets to an empty string on every import; ToString and
        /// Export take their system and pattern as arguments instead of reading these.
        /// </summary>
        public String OutputSystem { get { return _OutputSystem; } set { _OutputSystem = value; } }
        public String OutputPattern { get { return _OutputPattern; } set { _OutputPattern = value; } }

        /// <summary>
        /// unit_num
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </summary>
        public int Series { get { return _Series; } set { _InputValue = null; _Series = value; } }

        /// <summary>
        /// ?not in std, probably shorter than other?
        /// unit_num
        /// </summary>
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        private int _SeriesTotal;

        /// <summary>
        /// ?not in std, probably shorter than other?
        /// unit_num
        /// </summary>
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        public int SeriesTotal { get { return _SeriesTotal; } set { _InputValue = null; _SeriesTotal = value; } }

        /// <summary>
        /// unit_num
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </summary>
        /// <remarks>2nd part separated by . : episode - 1, supports '/' and decimal part but they will be forgot</remarks>
        private int _Episode;

        /// <summary>
        /// unit_num
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </summary>
        public int Episode { get { return _Episode; } set { _InputValue = null; _Episode = value; } }

        /// <summary>
        /// ?not in std, probably shorter than other?
        /// unit_num
        /// </summary>
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        private int _EpisodeTotal;

        /// <summary>
        /// ?not in std, probably shorter than other?
        /// unit_num
        /// </summary>
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        public int EpisodeTotal { get { return _EpisodeTotal; } set { _InputValue = null; _EpisodeTotal = value; } }

        /// <summary>
        /// unit_num
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        /// </summary>
        /// <remarks>3rd part separated by . : part - 1, supports '/' and decimal part but they will be forgot</remarks>
        private int _Part;

        /// <summary>
        /// Backing field of OutputPattern, reset to an empty string by _Init.
        /// </summary>
        private string _OutputPattern;
        /// <summary>
        /// Like every other numeric setter, this clears _InputValue. Once it is null and no system
        /// is requested, _GetOutputValues stops echoing the imported text and formats the numbers
        /// in the imported system.
        /// </summary>
        public int Part { get { return _Part; } set { _InputValue = null; _Part = value; } }

        /// <summary>
        /// ?not in std, probably shorter than other?
        /// unit_num
        /// </summary>
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        private int _PartTotal;

        /// <summary>
        /// ?not in std, probably shorter than other?
        /// unit_num
        /// </summary>
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/xmltv.dtd?revision=1.36&view=markup"/>
        public int PartTotal { get { return _PartTotal; } set { _InputValue = null; _PartTotal = value; } }

        /// <summary>
        /// Fraction of the six fields that hold a value, counting each one that differs from the
        /// int.MinValue sentinel. For example, Series and Episode set with the rest unset gives 2 /
        /// 6, about 0.333, and an instance where nothing was read gives 0.
        /// </summary>
        public float SubPartsRatio
        {
            get
            {
                float l_count = 0;
                if (int.MinValue != Series) l_count++;
                if (int.MinValue != SeriesTotal) l_count++;
                if (int.MinValue != Episode) l_count++;
                if (int.MinValue != EpisodeTotal) l_count++;
                if (int.MinValue != Part) l_count++;
                if (int.MinValue != PartTotal) l_count++;
                // The division is done in double against 6d and only then narrowed to float.
                return (float)(l_count / 6d);
            }
        }

        /// <summary>
        /// Starts with every field unset and no input. _Init is what makes int.MinValue the unset
        /// mark; the int default of 0 would count as set both here and in _ToOnscreen, which prints
        /// any value of zero or more.
        /// </summary>
        public episodenum()
        {
            _Init();
        }

        /// <summary>
        /// Runs the base constructor with the element, then fills the numbers through Import, which
        /// reads the system attribute and the inner text.
        /// </summary>
        public episodenum(XmlElement source)
            : base(source)
        {
            _Init();
            Import(source);
        }

        /// <summary>
        /// GetAttribute gives an empty string when the system attribute is missing, and _Import
        /// sends that to its default branch, which parses nothing. An ArgumentException from a
        /// parser is swallowed, so a malformed value leaves whatever fields were set before the
        /// throw and keeps the raw text for output; other exception types are not caught here.
        /// </summary>
        public override void Import(XmlElement source)
        {
            base.Import(source);
            string l_system = source.GetAttribute("system");
            string l_value = source.InnerText;
            try
            {
                // Reset before every parse so numbers from an earlier import cannot survive. The
                // onscreen readers keep the first value they see for each field, and they rely on
                // every field starting at int.MinValue.
                _Init();
                _Import(l_system, l_value);
            }
            catch (ArgumentException)
            {
                // DO NOTHING
            }
        }

        /// <summary>
        /// Same reset and dispatch as the XML overload, but every exception is caught and reported
        /// as false, including the FormatException raised for badly ordered pattern tokens. True
        /// also comes back for an unknown system or a pattern with no tokens, because those paths
        /// parse nothing and throw nothing.
        /// </summary>
        public bool Import(string system, string value, string pattern = null)
        {
            bool l_retvalue = false;
            try
            {
                _Init();
                _Import(system, value, pattern);
                l_retvalue = true;
            }
            catch (Exception)
            {
                l_retvalue = false;
            }
            return l_retvalue;
        }
        /// <summary>
        /// Runs the xmltv_ns parser on a scratch instance and reports whether it threw
        /// ArgumentException. That covers a value that breaks the dotted layout, such as "1.2" with
        /// one dot. It also covers one whose number exceeds its total, such as "4/4..", which reads
        /// as series 5 of 4.
        /// </summary>
        public static bool IsValidXmltv_ns(string value)
        {
            episodenum l_result = new episodenum();
            try
            {
                l_result._Import("xmltv_ns", value);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike TryParse, this lets every exception escape: ArgumentException for an unreadable
        /// or inconsistent value, FormatException for a badly ordered pattern. An unknown system
        /// name is not an error and yields an instance with no numbers but with the text kept.
        /// </summary>
        public static episodenum Parse(string system, string value, string pattern = null)
        {
            episodenum l_result = new episodenum();
            l_result._Import(system, value, pattern);
            return l_result;
        }

        /// <summary>
        /// Passes a null pattern, so an onscreen value is read with the built-in S, E and P section
        /// regexes.
        /// </summary>
        public static bool TryParse(string system, string value, out episodenum result)
        {
            return TryParse(system, value, null, out result);
        }

        /// <summary>
        /// Import already catches every exception, so the catch here only guards the constructor.
        /// When parsing fails the method returns false while result still holds the instance with
        /// its partly filled fields, not null.
        /// </summary>
        public static bool TryParse(string systems, string value, string pattern, out episodenum result)
        {
            bool l_result = false;
            try
            {
                result = new episodenum();
                l_result = result.Import(systems, value, pattern);
            }
            catch (Exception)
            {
                result = null;
            }
            return l_result;
        }

        /// <summary>
        /// With no system given, the text comes from the stored input. A new instance with nothing
        /// imported returns null, as does one whose input system is not xmltv_ns or onscreen once a
        /// setter has cleared the text.
        /// </summary>
        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// Natural (string) representation
        /// </summary>
        /// <seealso cref="http://wiki.xmltv.org/index.php/XMLTVFormat#Programmes"/>
        /// <seealso cref="http://xmltv.cvs.sourceforge.net/viewvc/xmltv/xmltv/Doc/xmltv-ns.txt?view=markup"/>
        public string ToString(string system, string pattern = null)
        {
            string l_value;
            string l_system;
            // The resolved system name is discarded; only the text is returned.
            _GetOutputValues(system, pattern, out l_system, out l_value);
            return l_value;
        }

        public override XmlElement Export(XmlDocument doc)
        {
            // An empty system takes the default branch, which writes back the imported text and
            // system unchanged, or the numbers in the input system once a setter has cleared it.
            return Export(doc, "");
        }

        /// <summary>
        /// Builds a detached episode-num element owned by doc. A new XmlDocument is made when doc
        /// is null, the element is not appended to it, and the caller inserts it. The system
        /// attribute is written only when the resolved system is not blank, so an instance imported
        /// with a null system exports bare text.
        /// </summary>
        public XmlElement Export(XmlDocument doc, string system, string pattern = null)
        {
            if (null == doc)
                doc = new XmlDocument();
            XmlElement l_element = doc.CreateElement("episode-num");

            string l_value;
            string l_system;
            _GetOutputValues(system, pattern, out l_system, out l_value);
            l_element.InnerText = l_value;

            // The resolved system is the requested name for xmltv_ns, onscreen and debug;
            // otherwise it is the imported system, which may be null.
            if (!String.IsNullOrWhiteSpace(l_system))
            {
                XmlAttribute l_attribute = doc.CreateAttribute("system");
                l_attribute.InnerText = l_system;
                l_element.Attributes.Append(l_attribute);
            }

            return l_element;
        }

        /// <summary>
        /// Puts every number back to the int.MinValue sentinel and forgets the imported system and
        /// text. Every import starts from this state, either through the constructor or by a direct
        /// call, so one instance can be reused for a new value.
        /// </summary>
        private void _Init()
        {
            _Series = int.MinValue;
            _SeriesTotal = int.MinValue;
            _Episode = int.MinValue;
            _EpisodeTotal = int.MinValue;
            _Part = int.MinValue;
            _PartTotal = int.MinValue;
            _InputValue = null;
            _InputSystem = null;
            OutputPattern = "";
            OutputSystem = "";
        }

        /// <summary>
        /// Keeps the raw system and value before parsing, so they are stored even if the parser
        /// then throws. The system is trimmed and lower-cased only for routing, and _InputSystem
        /// keeps the caller's spelling. A null or unrecognised system parses nothing and leaves
        /// every number unset.
        /// </summary>
        private void _Import(string system, string value, string pattern = null)
        {
            string l_system = "";

            _InputSystem = system;
            _InputValue = value;

            // A null system becomes the empty string, which the switch sends to its default
            // branch.
            if (null != system) { l_system = system.Trim().ToLowerInvariant(); }
            switch (l_system)
            {
                case "xmltv_ns":
                    _Import_xmltv_ns(value);
                    break;

                case "onscreen":
                    // Without a pattern, the value is scanned with three fixed section regexes,
                    // each a capital letter, a number and an optional slash and total. The group
                    // names S1, St1 and so on carry base 1, so "S2/5 E3" stores Series 2,
                    // SeriesTotal 5 and Episode 3 as written. The digits must follow the letter
                    // after optional white space, so "Episode 3" captures an empty number for E
                    // and sets nothing.
                    if (string.IsNullOrEmpty(pattern))
                        _ImportOnscreenPatternModular(value, @"S\s*(?'S1'\d*)(\s*/\s*(?'St1'\d*)){0,1}", @"E\s*(?'E1'\d*)(\s*/\s*(?'Et1'\d*)){0,1}", @"P\s*(?'P1'\d*)(\s*/\s*(?'Pt1'\d*)){0,1}");
                    else
                        _ImportOnscreen(value, pattern);
                    break;
                // Any other system leaves the numbers unset without raising an error; only the raw
                // input is kept.
                default:
                    break;
            }
        }

        private void _GetOutputValues(string system, string pattern, out string oSystem, out string oValue)
        {
            // Output is keyed on the system name. Only xmltv_ns and onscreen are formatted from
            // the numbers, and debug shows both. Any other name, empty included, returns the
            // original input; once a setter has cleared it, empty takes the input system.
            if (string.IsNullOrEmpty(system)) system = null == _InputValue ? (_InputSystem ?? "").Trim() : "";
            // Names passed by the caller are lower-cased but not trimmed; only the stored input
            // system is trimmed above.
            switch (system.ToLowerInvariant())
            {
                case "xmltv_ns":
                    oValue = _ToXmltv_ns();
                    oSystem = "xmltv_ns";
                    break;

                case "onscreen":
                    oValue = _ToOnscreen(pattern);
                    oSystem = "onscreen";
                    break;

                // Both forms are joined, so Series 2, Episode 5 and EpisodeTotal 10 give "1.4/10.
                // | S2 E5/10".
                case "debug":
                    oValue = _ToXmltv_ns();
                    oValue += " | ";
                    oValue += _ToOnscreen();
                    oSystem = "debug";
                    break;

                // Returns the stored input as it is. When a setter has cleared the text and the
                // input system was not one of the names above, the value here is null and the
                // system is the original one.
                default:
                    oValue = _InputValue;
                    oSystem = _InputSystem;
                    break;
            }
        }

        /// <summary>
        /// Turns a pattern of quoted tokens into three regex strings, one per section, after the
        /// same order checks as _IsParsePatternModular. Unlike that method, it returns true even
        /// when the pattern has no tokens, with all three strings empty. A token is a quote, S, E
        /// or P, an optional t for a total, digits and a closing quote.
        /// </summary>
        private bool _IsFormatPatternModular(string pattern, out string series_regex, out string episodes_regex, out string parts_regex)
        {
            bool l_retvalue = false;
            series_regex = "";
            episodes_regex = "";
            parts_regex = "";
            // Matches tokens such as 'S1', 'St1', 'E0' or 'Pt1'. The quotes are part of the match
            // value, which later becomes the name of a regex group: "(?" + "'S1'" + "\d*)" reads
            // as (?'S1'\d*).
            Regex l_pattern = new Regex(@"(?<suppart>\'[SEP](t){0,1}\d+\')");
            MatchCollection l_matches = l_pattern.Matches(pattern);
            if (0 < l_matches.Count)
            {
                Match m_S = null;
                Match m_St = null;
                Match m_E = null;
                Match m_Et = null;
                Match m_P = null;
                Match m_Pt = null;
                // The only non-numeric group name is suppart, and it succeeds on every match, so
                // each token is classified once by its prefix. The t forms are tested before the
                // bare letter because "'St1'" also starts with "'S". When a kind appears twice,
                // the later token overwrites the earlier one.
                foreach (Match l_match in l_matches)
                {
                    String[] l_groupnames = l_pattern.GetGroupNames();
                    foreach (String l_groupname in l_groupnames)
                    {
                        if (!Regex.IsMatch(l_groupname, @"^\d+$") && l_match.Groups[l_groupname].Success)
                        {
                            if (l_match.Value.StartsWith("'St"))
                                m_St = l_match;
                            else if (l_match.Value.StartsWith("'S"))
                                m_S = l_match;
                            else if (l_match.Value.StartsWith("'Et"))
                                m_Et = l_match;
                            else if (l_match.Value.StartsWith("'E"))
                                m_E = l_match;
                            else if (l_match.Value.StartsWith("'Pt"))
                                m_Pt = l_match;
                            else if (l_match.Value.StartsWith("'P"))
                                m_P = l_match;
                        }
                    }
                }
                // A total must come after its own number with no other token between them.
                // "'S1'/'St1' E'E1'" passes, "'St1' 'S1'" throws, and "'S1' 'E1' 'St1'" throws
                // because E sits inside the series pair. These are FormatException, not
                // ArgumentException, so callers that catch only the latter let them through.
                if (null != m_St && null != m_S)
                {
                    if (m_St.Index < m_S.Index)
                    {
                        throw new FormatException(string.Format("'St' is defined befor 'S'"));
                    }
                    if (null != m_E && m_E.Index > m_S.Index && m_E.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'E' seen between 'S' and 'St'"));
                    }
                    if (null != m_Et && m_Et.Index > m_S.Index && m_Et.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'Et' seen between 'S' and 'St'"));
                    }
                    if (null != m_P && m_P.Index > m_S.Index && m_P.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'P' seen between 'S' and 'St'"));
                    }
                    if (null != m_Pt && m_Pt.Index > m_S.Index && m_Pt.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'Pt' seen between 'S' and 'St'"));
                    }
                }
                // Same rule for the episode pair: Et after E, with no series or part token between
                // them.
                if (null != m_Et && null != m_E)
                {
                    if (m_Et.Index < m_E.Index)
                    {
                        throw new FormatException(string.Format("'Et' is defined befor 'E'"));
                    }
                    if (null != m_S && m_S.Index > m_E.Index && m_S.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'S' seen between 'E' and 'Et'"));
                    }
                    if (null != m_St && m_St.Index > m_E.Index && m_St.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'St' seen between 'E' and 'Et'"));
                    }
                    if (null != m_P && m_P.Index > m_E.Index && m_P.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'P' seen between 'E' and 'Et'"));
                    }
                    if (null != m_Pt && m_Pt.Index > m_E.Index && m_Pt.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'Pt' seen between 'E' and 'Et'"));
                    }
                }
                // Same rule for the part pair: Pt after P, with no series or episode token between
                // them.
                if (null != m_Pt && null != m_P)
                {
                    if (m_Pt.Index < m_P.Index)
                    {
                        throw new FormatException(string.Format("'Pt' is defined befor 'P'"));
                    }
                    if (null != m_S && m_S.Index > m_P.Index && m_S.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'S' seen between 'P' and 'Pt'"));
                    }
                    if (null != m_St && m_St.Index > m_P.Index && m_St.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'St' seen between 'P' and 'Pt'"));
                    }
                    if (null != m_E && m_E.Index > m_P.Index && m_E.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'E' seen between 'P' and 'Pt'"));
                    }
                    if (null != m_Et && m_Et.Index > m_P.Index && m_Et.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'Et' seen between 'P' and 'Pt'"));
                    }
                }

                // Only the tokens that were found are kept, sorted by position, so the regex
                // pieces follow the pattern's own order rather than S, E, P.
                List<Match> l_list = new List<Match>();
                if (null != m_S)
                    l_list.Add(m_S);
                if (null != m_St)
                    l_list.Add(m_St);
                if (null != m_E)
                    l_list.Add(m_E);
                if (null != m_Et)
                    l_list.Add(m_Et);
                if (null != m_P)
                    l_list.Add(m_P);
                if (null != m_Pt)
                    l_list.Add(m_Pt);
                l_list.Sort((m1, m2) => m1.Index.CompareTo(m2.Index));
                // l_lastIndex marks the end of the previous token, so each piece starts with the
                // literal text between two tokens. Text after the last token is not included in
                // any section.
                int l_lastIndex = 0;
                foreach (Match l_match in l_list)
                {
                    // Example: "S'S1' E'E1'" gives series "s(?'S1'\d*)" and episodes
                    // "\s*e(?'E1'\d*)". The literal is lower-cased, each space becomes \s*, and
                    // the text is used as regex source without escaping.
                    string l_current = pattern.Substring(l_lastIndex, l_match.Index - l_lastIndex);

                    l_current = l_current.ToLowerInvariant();
                    l_current = l_current.Replace(" ", @"\s*");
                    l_current = l_current + "(?" + l_match.Value + @"\d*)";
                    // Totals are wrapped as an optional group, so a value without its "/total"
                    // still matches.
                    if (l_match.Value.StartsWith("'St"))
                    {
                        series_regex = series_regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'S"))
                    {
                        series_regex = series_regex + l_current;
                    }
                    else if (l_match.Value.StartsWith("'Et"))
                    {
                        episodes_regex = episodes_regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'E"))
                    {
                        episodes_regex = episodes_regex + l_current;
                    }
                    else if (l_match.Value.StartsWith("'Pt"))
                    {
                        parts_regex = parts_regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'P"))
                    {
                        parts_regex = parts_regex + l_current;
                    }
                    l_lastIndex = l_match.Index + l_match.Value.Length;
                }
            }
            // Set outside the token check, so a pattern without tokens still reports true with
            // three empty strings.
            l_retvalue = true;
            return l_retvalue;
        }

        /// <summary>
        /// Same token scan, order checks and section building as _IsFormatPatternModular, but it
        /// returns true only when the pattern holds at least one token. A FormatException from the
        /// order checks ends the whole onscreen import.
        /// </summary>
        private bool _IsParsePatternModular(string pattern, out string series_regex, out string episodes_regex, out string parts_regex)
        {
            bool l_retvalue = false;
            series_regex = "";
            episodes_regex = "";
            parts_regex = "";
            Regex l_pattern = new Regex(@"(?<suppart>\'[SEP](t){0,1}\d+\')");
            MatchCollection l_matches = l_pattern.Matches(pattern);
            if (0 < l_matches.Count)
            {
                Match m_S = null;
                Match m_St = null;
                Match m_E = null;
                Match m_Et = null;
                Match m_P = null;
                Match m_Pt = null;
                // As in the format builder, only suppart can pass the filter, the t prefixes are
                // tested first, and a repeated kind keeps its last occurrence.
                foreach (Match l_match in l_matches)
                {
                    String[] l_groupnames = l_pattern.GetGroupNames();
                    foreach (String l_groupname in l_groupnames)
                    {
                        if (!Regex.IsMatch(l_groupname, @"^\d+$") && l_match.Groups[l_groupname].Success)
                        {
                            if (l_match.Value.StartsWith("'St"))
                                m_St = l_match;
                            else if (l_match.Value.StartsWith("'S"))
                                m_S = l_match;
                            else if (l_match.Value.StartsWith("'Et"))
                                m_Et = l_match;
                            else if (l_match.Value.StartsWith("'E"))
                                m_E = l_match;
                            else if (l_match.Value.StartsWith("'Pt"))
                                m_Pt = l_match;
                            else if (l_match.Value.StartsWith("'P"))
                                m_P = l_match;
                        }
                    }
                }
                // Throws when a total precedes its number or when another token sits between a
                // number and its total; the same checks are repeated below for episodes and parts.
                if (null != m_St && null != m_S)
                {
                    if (m_St.Index < m_S.Index)
                    {
                        throw new FormatException(string.Format("'St' is defined befor 'S'"));
                    }
                    if (null != m_E && m_E.Index > m_S.Index && m_E.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'E' seen between 'S' and 'St'"));
                    }
                    if (null != m_Et && m_Et.Index > m_S.Index && m_Et.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'Et' seen between 'S' and 'St'"));
                    }
                    if (null != m_P && m_P.Index > m_S.Index && m_P.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'P' seen between 'S' and 'St'"));
                    }
                    if (null != m_Pt && m_Pt.Index > m_S.Index && m_Pt.Index < m_St.Index)
                    {
                        throw new FormatException(string.Format("'Pt' seen between 'S' and 'St'"));
                    }
                }
                // Episode pair: 'Et' must follow 'E' with no series or part token inside the span.
                if (null != m_Et && null != m_E)
                {
                    if (m_Et.Index < m_E.Index)
                    {
                        throw new FormatException(string.Format("'Et' is defined befor 'E'"));
                    }
                    if (null != m_S && m_S.Index > m_E.Index && m_S.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'S' seen between 'E' and 'Et'"));
                    }
                    if (null != m_St && m_St.Index > m_E.Index && m_St.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'St' seen between 'E' and 'Et'"));
                    }
                    if (null != m_P && m_P.Index > m_E.Index && m_P.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'P' seen between 'E' and 'Et'"));
                    }
                    if (null != m_Pt && m_Pt.Index > m_E.Index && m_Pt.Index < m_Et.Index)
                    {
                        throw new FormatException(string.Format("'Pt' seen between 'E' and 'Et'"));
                    }
                }
                // Part pair: 'Pt' must follow 'P' with no series or episode token inside the span.
                if (null != m_Pt && null != m_P)
                {
                    if (m_Pt.Index < m_P.Index)
                    {
                        throw new FormatException(string.Format("'Pt' is defined befor 'P'"));
                    }
                    if (null != m_S && m_S.Index > m_P.Index && m_S.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'S' seen between 'P' and 'Pt'"));
                    }
                    if (null != m_St && m_St.Index > m_P.Index && m_St.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'St' seen between 'P' and 'Pt'"));
                    }
                    if (null != m_E && m_E.Index > m_P.Index && m_E.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'E' seen between 'P' and 'Pt'"));
                    }
                    if (null != m_Et && m_Et.Index > m_P.Index && m_Et.Index < m_Pt.Index)
                    {
                        throw new FormatException(string.Format("'Et' seen between 'P' and 'Pt'"));
                    }
                }

                List<Match> l_list = new List<Match>();
                if (null != m_S)
                    l_list.Add(m_S);
                if (null != m_St)
                    l_list.Add(m_St);
                if (null != m_E)
                    l_list.Add(m_E);
                if (null != m_Et)
                    l_list.Add(m_Et);
                if (null != m_P)
                    l_list.Add(m_P);
                if (null != m_Pt)
                    l_list.Add(m_Pt);
                // Ordering by Index lets each piece take the literal text between consecutive
                // tokens.
                l_list.Sort((m1, m2) => m1.Index.CompareTo(m2.Index));
                int l_lastIndex = 0;
                foreach (Match l_match in l_list)
                {
                    string l_current = pattern.Substring(l_lastIndex, l_match.Index - l_lastIndex);

                    l_current = l_current.ToLowerInvariant();
                    l_current = l_current.Replace(" ", @"\s*");
                    // The token text, quotes included, becomes a group name, so 'E0' yields
                    // (?'E0'\d*). The base digit later tells the reader how to shift the captured
                    // number.
                    l_current = l_current + "(?" + l_match.Value + @"\d*)";
                    if (l_match.Value.StartsWith("'St"))
                    {
                        series_regex = series_regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'S"))
                    {
                        series_regex = series_regex + l_current;
                    }
                    else if (l_match.Value.StartsWith("'Et"))
                    {
                        episodes_regex = episodes_regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'E"))
                    {
                        episodes_regex = episodes_regex + l_current;
                    }
                    else if (l_match.Value.StartsWith("'Pt"))
                    {
                        parts_regex = parts_regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'P"))
                    {
                        parts_regex = parts_regex + l_current;
                    }
                    l_lastIndex = l_match.Index + l_match.Value.Length;
                }

                // Set only inside the token check, so a pattern without tokens returns false.
                l_retvalue = true;
            }
            return l_retvalue;
        }

        /// <summary>
        /// Builds one regex for the whole value from the pattern. The literal text before each
        /// token is regex-escaped, white space runs become \s*, each token becomes a named digit
        /// group, and the text after the last token is appended. It returns false with an empty
        /// regex when the pattern has no tokens. Unlike the modular builder, it keeps the letter
        /// case and runs no order checks.
        /// </summary>
        private bool _IsParsePatternSimple(string pattern, out string regex)
        {
            bool l_retvalue = false;
            regex = "";
            Regex l_pattern = new Regex(@"(?<suppart>\'[SEP](t){0,1}\d+\')");
            MatchCollection l_matches = l_pattern.Matches(pattern);
            if (0 < l_matches.Count)
            {
                Match m_S = null;
                Match m_St = null;
                Match m_E = null;
                Match m_Et = null;
                Match m_P = null;
                Match m_Pt = null;
                // Token classification matches the modular builders: the suppart group alone
                // qualifies, and a repeated kind keeps its last occurrence.
                foreach (Match l_match in l_matches)
                {
                    String[] l_groupnames = l_pattern.GetGroupNames();
                    foreach (String l_groupname in l_groupnames)
                    {
                        if (!Regex.IsMatch(l_groupname, @"^\d+$") && l_match.Groups[l_groupname].Success)
                        {
                            if (l_match.Value.StartsWith("'St"))
                                m_St = l_match;
                            else if (l_match.Value.StartsWith("'S"))
                                m_S = l_match;
                            else if (l_match.Value.StartsWith("'Et"))
                                m_Et = l_match;
                            else if (l_match.Value.StartsWith("'E"))
                                m_E = l_match;
                            else if (l_match.Value.StartsWith("'Pt"))
                                m_Pt = l_match;
                            else if (l_match.Value.StartsWith("'P"))
                                m_P = l_match;
                        }
                    }
                }

                List<Match> l_list = new List<Match>();
                if (null != m_S)
                    l_list.Add(m_S);
                if (null != m_St)
                    l_list.Add(m_St);
                if (null != m_E)
                    l_list.Add(m_E);
                if (null != m_Et)
                    l_list.Add(m_Et);
                if (null != m_P)
                    l_list.Add(m_P);
                if (null != m_Pt)
                    l_list.Add(m_Pt);
                l_list.Sort((m1, m2) => m1.Index.CompareTo(m2.Index));
                int l_lastIndex = 0;
                // Example: "S'S1'/'St1'" yields S\s*((?'S1'\d*))\s*(/\s*((?'St1'\d*))\s*){0,1}. It
                // reads "S2/10" as Series 2 and SeriesTotal 10, and "S2" alone as Series 2.
                for (int index = 0; index < l_list.Count; index++ )
                {
                    Match l_match = l_list[index];
                    string l_current = pattern.Substring(l_lastIndex, l_match.Index - l_lastIndex);
                    // The backslash comes first, so the backslashes added for the other characters
                    // are not doubled afterwards; putting it later would break those escapes.
                    // Space is left out because it is turned into \s* just below.
                    char[] l_special = new char[] {'\\', '*', '+', '?', '|', '{', '}', '[', ']', '(', ')', '^', '$', '.', '#'};
                    foreach (char l_specialChar in l_special)
                        l_current = l_current.Replace("" + l_specialChar, @"\" + l_specialChar);
                    // Collapsing runs to one space first keeps a double space from turning into
                    // \s*\s*.
                    l_current = Regex.Replace(l_current, @"\s+", @" ");
                    l_current = l_current.Replace(" ", @"\s*");
                    // The "(" opened here is closed by the ")" added below, after any trailing
                    // text. For the last token this puts the suffix inside the same group, and so
                    // inside the optional wrapper when that token is a total.
                    l_current = l_current + @"\s*((?" + l_match.Value + @"\d*)";

                    // Only the last token takes the text after it, escaped and spaced like the
                    // rest, so a trailing literal such as a final dot must appear in the value for
                    // the match.
                    if (l_list.Count - 1 == index)
                    {
                        // SINCE IT is the last match
                        string l_ending = pattern.Substring(l_match.Index + l_match.Value.Length, pattern.Length - (l_match.Index + l_match.Value.Length));

                        foreach (char l_specialChar in l_special)
                            l_ending = l_ending.Replace("" + l_specialChar, @"\" + l_specialChar);
                        l_ending = Regex.Replace(l_ending, @"\s+", @" ");
                        l_ending = l_ending.Replace(" ", @"\s*");
                        l_current += l_ending;
                    }
                    l_current += ")" + @"\s*";
                    // Total tokens are wrapped as optional groups and number tokens are not. The
                    // literal before every number must therefore be present, while a total
                    // together with its prefix may be missing.
                    if (l_match.Value.StartsWith("'St"))
                    {
                        regex = regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'S"))
                    {
                        regex = regex + l_current;
                    }
                    else if (l_match.Value.StartsWith("'Et"))
                    {
                        regex = regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'E"))
                    {
                        regex = regex + l_current;
                    }
                    else if (l_match.Value.StartsWith("'Pt"))
                    {
                        regex = regex + "(" + l_current + "){0,1}";
                    }
                    else if (l_match.Value.StartsWith("'P"))
                    {
                        regex = regex + l_current;
                    }
                    l_lastIndex = l_match.Index + l_match.Value.Length;
                }

                l_retvalue = true;
            }
            return l_retvalue;
        }

        /// <summary>
        /// Checks token order first, then parses with the single-regex builder. A pattern without
        /// any token parses nothing and raises nothing, so Import reports success with every number
        /// unset.
        /// </summary>
        private void _ImportOnscreen(string value, string pattern)
        {
            string l_regex;

            // Run for its order checks alone: a total before its number throws.
            _IsParsePatternModular(pattern, out _, out _, out _);
            if (_IsParsePatternSimple(pattern, out l_regex))
            {
                _ImportOnscreenPatternSimple(value, l_regex);
            }

        }

        /// <summary>
        /// Scans the value with one regex per section and throws ArgumentException only when none
        /// of the three finds anything. Each named group is decoded from its name: a type S, St, E,
        /// Et, P or Pt, then a base. A field takes the first number read, and a later different
        /// reading throws, so "S1 E2 S3" fails while "S1 E2 S1" passes.
        /// </summary>
        private void _ImportOnscreenPatternModular(string value, string series_regex, string episodes_regex, string parts_regex)
        {
            bool l_found = false;

            Dictionary<string, Regex> l_regex = new Dictionary<string, Regex>();
            Dictionary<string, MatchCollection> l_matches = new Dictionary<string, MatchCollection>();

            l_regex.Add("series", new Regex(series_regex));
            l_regex.Add("episode", new Regex(episodes_regex));
            l_regex.Add("parts", new Regex(parts_regex));

            l_matches.Add("series", l_regex["series"].Matches(value));
            l_matches.Add("episode", l_regex["episode"].Matches(value));
            l_matches.Add("parts", l_regex["parts"].Matches(value));
            // One non-empty collection is enough; sections with no match are simply skipped in the
            // loop below.
            foreach (KeyValuePair<string, MatchCollection> l_pairMatches in l_matches)
            {
                if (0 < l_pairMatches.Value.Count)
                {
                    l_found = true;
                    break;
                }
            }
            if (!l_found)
            {
                throw new ArgumentException(string.Format("Could not find any subpart during parsing episode-num \"{0}\"", value));
            }

            MatchCollection l_sub_matches;
            Regex l_sub_regex;
            int l_number;
            // Every match in every section is visited, so repeated mentions of a field are all
            // checked against the first value stored.
            foreach (KeyValuePair<string, MatchCollection> l_pairMatches in l_matches)
            {
                l_sub_matches = l_pairMatches.Value;
                foreach (Match l_sub_match in l_sub_matches)
                {
                    l_sub_regex = l_regex[l_pairMatches.Key];
                    // GetGroupNames also returns the numbered groups, which the ^\d+$ test skips.
                    // A named group that did not take part in this match is skipped by its Success
                    // test.
                    String[] l_sub_groupnames = l_sub_regex.GetGroupNames();
                    foreach (String l_sub_groupname in l_sub_groupnames)
                    {
                        if ((l_sub_match.Groups[l_sub_groupname].Success) && !(Regex.IsMatch(l_sub_groupname, @"^\d+$")))
                        {
                            // Named groups must look like S1, St1 or E0. Any other name throws
                            // FormatException, which Import(XmlElement) does not catch.
                            Match m_type_base = Regex.Match(l_sub_groupname, @"^(?<type>[SEP](t){0,1})(?<base>\d+)$");
                            if (!m_type_base.Success)
                            {
                                throw new FormatException(string.Format("Unsupported named regex group ('{0}') in episode-num parsing", l_sub_groupname));
                            }

                            // LOOK IF WE GOT THE type : S (series) St(series total), E (episode), Et (episode total), P (part), Pt (part total)
                            int l_base = Int32.Parse(m_type_base.Groups["base"].Value);
                            // The stored number is the captured text plus one minus the base. Base
                            // 1 stores the text as it is, and base 0 treats it as zero-based, so
                            // E0 capturing "4" stores Episode 5. An empty or too-large capture
                            // fails TryParse, and continue moves to the next group name, leaving
                            // the field unchanged.
                            switch (m_type_base.Groups["type"].Value)
                            {
                                case "S":
                                    {
                                        if (!Int32.TryParse(l_sub_match.Groups[l_sub_groupname].Value, out l_number)) continue;
                                        l_number = l_number + 1 - l_base;
                                        if (int.MinValue == _Series)
                                            _Series = l_number;
                                        else if (l_number != _Series)
                                            throw new ArgumentException(string.Format("Different series detected during parsing episode-num \"{0}\"", value));
                                        break;
                                    }
                                case "St":
                                    {
                                        if (!Int32.TryParse(l_sub_match.Groups[l_sub_groupname].Value, out l_number)) continue;
                                        l_number = l_number + 1 - l_base;
                                        if (int.MinValue == _SeriesTotal)
                                            _SeriesTotal = l_number;
                                        else if (l_number != _SeriesTotal)
                                            throw new ArgumentException(string.Format("Different series total detected during parsing episode-num \"{0}\"", value));
                                        break;
                                    }
                                case "E":
                                    {
                                        if (!Int32.TryParse(l_sub_match.Groups[l_sub_groupname].Value, out l_number)) continue;
                                        l_number = l_number + 1 - l_base;
                                        if (int.MinValue == _Episode)
                                            _Episode = l_number;
                                        else if (l_number != _Episode)
                                            throw new ArgumentException(string.Format("Different episodes detected during parsing episode-num \"{0}\"", value));
                                        break;
                                    }
                                case "Et":
                                    {
                                        if (!Int32.TryParse(l_sub_match.Groups[l_sub_groupname].Value, out l_number)) continue;
                                        l_number = l_number + 1 - l_base;
                                        if (int.MinValue == _EpisodeTotal)
                                            _EpisodeTotal = l_number;
                                        else if (l_number != _EpisodeTotal)
                                            throw new ArgumentException(string.Format("Different episodes total detected during parsing episode-num \"{0}\"", value));
                                        break;
                                    }
                                case "P":
                                    {
                                        if (!Int32.TryParse(l_sub_match.Groups[l_sub_groupname].Value, out l_number)) continue;
                                        l_number = l_number + 1 - l_base;
                                        if (int.MinValue == _Part)
                                            _Part = l_number;
                                        else if (l_number != _Part)
                                            throw new ArgumentException(string.Format("Different parts detected during parsing episode-num \"{0}\"", value));
                                        break;
                                    }
                                case "Pt":
                                    {
                                        if (!Int32.TryParse(l_sub_match.Groups[l_sub_groupname].Value, out l_number)) continue;
                                        l_number = l_number + 1 - l_base;
                                        if (int.MinValue == _PartTotal)
                                            _PartTotal = l_number;
                                        else if (l_number != _PartTotal)
                                            throw new ArgumentException(string.Format("Different parts total detected during parsing episode-num \"{0}\"", value));
                                        break;
                                    }
                                default:
                                    continue;
                            }
                        }
                    }
                }
            }

            // The number-against-total check runs once, after every section has been read.
            _ImportValidate(value);
        }

        /// <summary>
        /// Applies the same group decoding, and the same rule that a later reading must agree with
        /// the first, to every match of one regex. A value with no match at all throws
        /// ArgumentException. Because Matches scans the whole string, a value holding the pattern
        /// twice with different numbers also throws.
        /// </summary>
        private void _ImportOnscreenPatternSimple(string value, string regex)
        {
            Regex l_regex = new Regex(regex);

            MatchCollection l_matches = l_regex.Matches(value);
            if (0 >= l_matches.Count)
            {
                throw new ArgumentException(string.Format("Could not find pattern during parsing episode-num \"{0}\"", value));
            }
            int l_number;
            foreach (Match l_match in l_matches)
            {
                // Numbered groups include the wrapping parentheses added by the simple builder;
                // they carry no type and are filtered out below.
                String[] l_groupnames = l_regex.GetGroupNames();
                foreach (String l_groupname in l_groupnames)
                {
                    if (l_match.Groups[l_groupname].Success && !(Regex.IsMatch(l_groupname, @"^\d+$")))
                    {
                        Match m_type_base = Regex.Match(l_groupname, @"^(?<type>[SEP](t){0,1})(?<base>\d+)$");
                        if (!m_type_base.Success)
                        {
                            throw new FormatException(string.Format("Unsupported named regex group ('{0}') in episode-num parsing", l_groupname));
                        }

                        // LOOK IF WE GOT THE type : S (series) St(series total), E (episode), Et (episode total), P (part), Pt (part total)
                        int l_base = Int32.Parse(m_type_base.Groups["base"].Value);
                        // Example with base 0: a group P0 capturing "2" stores Part 3; base 1
                        // would store Part 2.
                        switch (m_type_base.Groups["type"].Value)
                        {
                            case "S":
                                {
                                    if (!Int32.TryParse(l_match.Groups[l_groupname].Value, out l_number)) continue;
                                    l_number = l_number + 1 - l_base;
                                    if (int.MinValue == _Series)
                                        _Series = l_number;
                                    else if (l_number != _Series)
                                        throw new ArgumentException(string.Format("Different series detected during parsing episode-num \"{0}\"", value));
                                    break;
                                }
                            case "St":
                                {
                                    if (!Int32.TryParse(l_match.Groups[l_groupname].Value, out l_number)) continue;
                                    l_number = l_number + 1 - l_base;
                                    if (int.MinValue == _SeriesTotal)
                                        _SeriesTotal = l_number;
                                    else if (l_number != _SeriesTotal)
                                        throw new ArgumentException(string.Format("Different series total detected during parsing episode-num \"{0}\"", value));
                                    break;
                                }
                            case "E":
                                {
                                    if (!Int32.TryParse(l_match.Groups[l_groupname].Value, out l_number)) continue;
                                    l_number = l_number + 1 - l_base;
                                    if (int.MinValue == _Episode)
                                        _Episode = l_number;
                                    else if (l_number != _Episode)
                                        throw new ArgumentException(string.Format("Different episodes detected during parsing episode-num \"{0}\"", value));
                                    break;
                                }
                            case "Et":
                                {
                                    if (!Int32.TryParse(l_match.Groups[l_groupname].Value, out l_number)) continue;
                                    l_number = l_number + 1 - l_base;
                                    if (int.MinValue == _EpisodeTotal)
                                        _EpisodeTotal = l_number;
                                    else if (l_number != _EpisodeTotal)
                                        throw new ArgumentException(string.Format("Different episodes total detected during parsing episode-num \"{0}\"", value));
                                    break;
                                }
                            case "P":
                                {
                                    if (!Int32.TryParse(l_match.Groups[l_groupname].Value, out l_number)) continue;
                                    l_number = l_number + 1 - l_base;
                                    if (int.MinValue == _Part)
                                        _Part = l_number;
                                    else if (l_number != _Part)
                                        throw new ArgumentException(string.Format("Different parts detected during parsing episode-num \"{0}\"", value));
                                    break;
                                }
                            case "Pt":
                                {
                                    if (!Int32.TryParse(l_match.Groups[l_groupname].Value, out l_number)) continue;
                                    l_number = l_number + 1 - l_base;
                                    if (int.MinValue == _PartTotal)
                                        _PartTotal = l_number;
                                    else if (l_number != _PartTotal)
                                        throw new ArgumentException(string.Format("Different parts total detected during parsing episode-num \"{0}\"", value));
                                    break;
                                }
                            default:
                                continue;
                        }
                    }
                }
            }
            _ImportValidate(value);
        }

        /// <summary>
        /// A number is compared with its total only when both are zero or more, so an unset side
        /// (int.MinValue) skips the check. Equal values pass: Series 4 with SeriesTotal 4 is
        /// accepted, Series 5 with SeriesTotal 4 throws.
        /// </summary>
        private void _ImportValidate(string value)
        {
            // final check
            if ((0 <= _SeriesTotal && 0 <= _Series && _Series > _SeriesTotal))
            {
                throw new ArgumentException(String.Format("\"{0}\" is invalid, serie number ({1}) > series ({2})", value, _Series, _SeriesTotal));
            }
            if (0 <= _EpisodeTotal && 0 <= _Episode && _Episode > _EpisodeTotal)
            {
                throw new ArgumentException(String.Format("\"{0}\" is invalid, episode number ({1}) > episode ({2})", value, _Episode, _EpisodeTotal));
            }
            if (0 <= _PartTotal && 0 <= _Part && _Part > _PartTotal)
            {
                throw new ArgumentException(String.Format("\"{0}\" is invalid, part number ({1}) > parts ({2})", value, _Part, _PartTotal));
            }
        }

        private void _Import_xmltv_ns(string value)
        {
            // The slash groups are non-capturing, so groups 1, 3 and 5 hold the numbers and 2, 4
            // and 6 hold the totals.
            string l_pattern = @"^(\d*)(?:/(\d*)){0,1}\.(\d*)(?:/(\d*)){0,1}\.(\d*)(?:/(\d*)){0,1}$";
            Match l_match = Regex.Match(value.Replace(" ", ""), l_pattern);
            if (!l_match.Success)
            {
                throw new ArgumentException(string.Format("\"{0}\" is not a valid xmlt_ns value", value));
            }
            _Series = int.MinValue;
            _SeriesTotal = int.MinValue;
            _Episode = int.MinValue;
            _EpisodeTotal = int.MinValue;
            _Part = int.MinValue;
            _PartTotal = int.MinValue;
            // TryParse writes 0 into the field when it fails, so the sentinel has to be put back,
            // or an empty section would read as a set zero. Numbers are stored one above the text
            // and totals as written: "2/4.0/10." gives Series 3, SeriesTotal 4, Episode 1,
            // EpisodeTotal 10 and no part.
            if (!Int32.TryParse(l_match.Groups[1].Value, out _Series))
                _Series = int.MinValue;
            else
                _Series++;
            if (!Int32.TryParse(l_match.Groups[2].Value, out _SeriesTotal))
                _SeriesTotal = int.MinValue;
            if (!Int32.TryParse(l_match.Groups[3].Value, out _Episode))
                _Episode = int.MinValue;
            else
                _Episode++;
            if (!Int32.TryParse(l_match.Groups[4].Value, out _EpisodeTotal))
                _EpisodeTotal = int.MinValue;
            if (!Int32.TryParse(l_match.Groups[5].Value, out _Part))
                _Part = int.MinValue;
            else
                _Part++;
            if (!Int32.TryParse(l_match.Groups[6].Value, out _PartTotal))
                _PartTotal = int.MinValue;

            _ImportValidate(value);
        }

        /// <summary>
        /// Reverses the import: each number above zero is written one lower, each positive total as
        /// it is, and both dots always appear. Series 3, Episode 1 and EpisodeTotal 10 give
        /// "2.0/10.", and an instance with nothing set gives "..". A stored zero is left out here,
        /// though _ToOnscreen prints it.
        /// </summary>
        private string _ToXmltv_ns()
        {
            string l_value = "";
            if (0 < _Series) { l_value += _Series - 1; }
            if (0 < _SeriesTotal) { l_value += "/" + _SeriesTotal; }
            l_value += ".";
            if (0 < _Episode) { l_value += _Episode - 1; }
            if (0 < _EpisodeTotal) { l_value += "/" + _EpisodeTotal; }
            l_value += ".";
            if (0 < _Part) { l_value += _Part - 1; }
            if (0 < _PartTotal) { l_value += "/" + _PartTotal; }
            return l_value;
        }

        /// <summary>
        /// Walks the pattern's tokens in position order. For each field that is zero or more, it
        /// writes the literal text since the previous token, then the field minus one plus the
        /// token's digits. Digit 1 writes the value as stored and 0 shows it zero-based. An unset
        /// field drops its literal prefix too, text after the last token is never written, and a
        /// pattern with no tokens gives an empty string.
        /// </summary>
        private string _ToOnscreen(string pattern = null)
        {
            string l_value = "";
            if (string.IsNullOrEmpty(pattern))
                pattern = "S'S1'/'St1' E'E1'/'Et1' P'P1'/'Pt1'";
            Regex l_regex = new Regex(@"(?<suppart>\'[SEP](t){0,1}\d+\')");
            MatchCollection l_matches = l_regex.Matches(pattern);
            if (0 < l_matches.Count)
            {
                int l_lastIndex = 0;
                List<Match> l_list = l_matches.Cast<Match>().Select(match => match).ToList();
                l_list.Sort((m1, m2) => m1.Index.CompareTo(m2.Index));
                foreach (Match l_match in l_list)
                {
                    string l_current = pattern.Substring(l_lastIndex, l_match.Index - l_lastIndex);
                    String[] l_groupnames = l_regex.GetGroupNames();
                    foreach (String l_groupname in l_groupnames)
                    {
                        // As in the parse builders, only the suppart group qualifies, so each
                        // token is handled once.
                        if (!Regex.IsMatch(l_groupname, @"^\d+$") && l_match.Groups[l_groupname].Success)
                        {
                            if (l_match.Value.StartsWith("'St"))
                            {
                                if (0 <= _SeriesTotal)
                                {
                                    string l_offset = l_match.Value.Replace("'", "").Replace("St", "");
                                    // SeriesTotal - (1 - offset): with 'St1' a total of 10 prints
                                    // 10, with 'St0' it prints 9.
                                    l_value = l_value + l_current + (_SeriesTotal - (1 - int.Parse(l_offset)));
                                }
                            }
                            else if (l_match.Value.StartsWith("'S"))
                            {
                                // Zero counts as set here, so a Series of 0 read through a base-1
                                // group prints as "S0", while _ToXmltv_ns leaves it out.
                                if (0 <= _Series)
                                {
                                    string l_offset = l_match.Value.Replace("'", "").Replace("S", "");
                                    l_value = l_value + l_current + (_Series - (1 - int.Parse(l_offset)));
                                }
                            }
                            else if (l_match.Value.StartsWith("'Et"))
                            {
                                if (0 <= _EpisodeTotal)
                                {
                                    string l_offset = l_match.Value.Replace("'", "").Replace("Et", "");
                                    l_value = l_value + l_current + (_EpisodeTotal - (1 - int.Parse(l_offset)));
                                }
                            }
                            else if (l_match.Value.StartsWith("'E"))
                            {
                                if (0 <= _Episode)
                                {
                                    string l_offset = l_match.Value.Replace("'", "").Replace("E", "");
                                    l_value = l_value + l_current + (_Episode - (1 - int.Parse(l_offset)));
                                }
                            }
                            else if (l_match.Value.StartsWith("'Pt"))
                            {
                                if (0 <= _PartTotal)
                                {
                                    string l_offset = l_match.Value.Replace("'", "").Replace("Pt", "");
                                    l_value = l_value + l_current + (_PartTotal - (1 - int.Parse(l_offset)));
                                }
                            }
                            else if (l_match.Value.StartsWith("'P"))
                            {
                                if (0 <= _Part)
                                {
                                    string l_offset = l_match.Value.Replace("'", "").Replace("P", "");
                                    l_value = l_value + l_current + (_Part - (1 - int.Parse(l_offset)));
                                }
                            }
                        }
                    }
                    l_lastIndex = l_match.Index + l_match.Value.Length;
                }
                // Trim removes the leading space left when the first field is unset, turning " E5"
                // into "E5".
                l_value = l_value.Trim();
            }
            return l_value;
        }
    }
}
