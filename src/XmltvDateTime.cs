/*
 * Parses a date-time string into a UTC DateTime plus an optional fixed offset, and prints it back
 * either with that offset or converted through a Zone. The constructor tries one pattern and then
 * a second. It copies named groups into numbers and subtracts the offset, so that Value holds the
 * UTC instant. A string that matches neither pattern is kept as plain text. Equality and hashing
 * use only Value, while ToString chooses between the raw text, the stored offset, and a zone
 * passed in or set by SetTimezone.
 */
using System.Text.RegularExpressions;
using System;
using FENRIREL.common.timezone.TimeZones;

namespace FENRIREL.common.xmltv
{

    public class XmltvDateTime
    {
        /// <summary>
        /// The UTC instant, or DateTime.MinValue when no date was parsed.
        /// </summary>
        public readonly DateTime Value;
        /// <summary>
        /// Set only through SetTimezone. ToString falls back to it when no zone is passed.
        /// </summary>
        Zone _TimeZone;

        TimeSpan _UtcOffset;
        /// <summary>
        /// Tells a written offset apart from an absent one, since both can leave _UtcOffset at
        /// zero.
        /// </summary>
        bool _IsUtcOffsetSet;

        /// <summary>
        /// True only after a match was parsed. Otherwise ToString returns _PlainValue unchanged,
        /// which may be null.
        /// </summary>
        bool _IsDateTime;
        string _PlainValue;

        public XmltvDateTime(string value = null)
        {
            _IsDateTime = false;
            _PlainValue = value;
            _TimeZone = null;
            _IsUtcOffsetSet = false;

            if (value != null)
            {
                int Year = 0;
                int Month = 0;
                int Day = 0;
                int Hour = 0;
                int Minute = 0;
                int Second = 0;
                string sign = c.q.bl();
                int UtcMinutes = 0;
                int UtcSeconds = 0;

                Value = DateTime.MinValue;
                // The second pattern is tried only when the first finds nothing. range keeps
                // whichever regex was used, so its group names are read below.
                Regex range = new Regex(c.q.bm());
                MatchCollection matches = range.Matches(value);
                if (0 >= matches.Count)
                {
                    range = new Regex(c.q.bn());
                    matches = range.Matches(value);
                }

                if (0 < matches.Count)
                {
                    foreach (Match match in matches)
                    {
                        // Every group name of the pattern is visited, and names matching c.q.bo()
                        // are skipped. A named group that took no part in the match has empty
                        // text, which int.Parse rejects with a FormatException.
                        foreach (string IndexName in range.GetGroupNames())
                        {
                            if (!Regex.IsMatch(IndexName, c.q.bo()))
                            {
                                if (IndexName == c.q.bp())
                                    Year = int.Parse(match.Groups[IndexName].Value);
                                else if (IndexName == c.q.bq())
                                    Month = int.Parse(match.Groups[IndexName].Value);
                                else if (IndexName == c.q.br())
                                    Day = int.Parse(match.Groups[IndexName].Value);
                                else if (IndexName == c.q.bs())
                                    Hour = int.Parse(match.Groups[IndexName].Value);
                                else if (IndexName == c.q.bt())
                                    Minute = int.Parse(match.Groups[IndexName].Value);
                                else if (IndexName == c.q.bu())
                                    Second = int.Parse(match.Groups[IndexName].Value);
                                else if (IndexName == c.q.bv())
                                    sign = match.Groups[IndexName].Value;
                                else if (IndexName == c.q.bw())
                                    UtcMinutes = int.Parse(match.Groups[IndexName].Value);
                                else if (IndexName == c.q.bx())
                                    UtcSeconds = int.Parse(match.Groups[IndexName].Value);
                            }
                        }

                        // Each match builds a UTC DateTime, so with several matches the last one
                        // wins. A field out of range makes the DateTime constructor throw.
                        Value = new DateTime(Year, Month, Day, Hour, Minute, Second, DateTimeKind.Utc);
                        _UtcOffset = TimeSpan.Zero;

                        // An offset is recorded only for the two recognised sign values. Any other
                        // sign leaves a zero offset and _IsUtcOffsetSet false. The TimeSpan takes
                        // UtcMinutes as hours and UtcSeconds as minutes.
                        if (c.q.bz() == sign)
                        {
                            _UtcOffset = new TimeSpan(UtcMinutes, UtcSeconds, 0);
                            _IsUtcOffsetSet = true;
                        }
                        else if (c.q.ca() == sign)
                        {
                            _UtcOffset = new TimeSpan(-UtcMinutes, -UtcSeconds, 0);
                            _IsUtcOffsetSet = true;
                        }

                        // Subtracting turns the written time into UTC. For example, 12:00 with
                        // values 2 and 30 under the c.q.bz() sign gives an offset of 2h30m, so
                        // Value becomes 09:30.
                        Value = Value.Subtract(_UtcOffset);
                        _IsDateTime = true;
                    }
                }
            }

        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            XmltvDateTime p = obj as XmltvDateTime;
            if ((object)p == null)
            {
                return false;
            }

            // Only the UTC instants are compared, so the same moment written with different
            // offsets is equal.
            return Value == p.Value;
        }

        public static bool operator ==(XmltvDateTime a, XmltvDateTime b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(XmltvDateTime a, XmltvDateTime b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Unparsed text is returned as it is. With no zone passed or stored, the stored offset is
        /// added back and printed after the time, or the bare UTC value is printed when no offset
        /// was written. Otherwise the passed zone, or else the stored one, drives the conversion.
        /// </summary>
        public string ToString(Zone timezone = null, string format = null)
        {
            TimeSpan span;
            string ret_val = c.q.bl();
            if (!_IsDateTime)
                ret_val = _PlainValue;
            else if (timezone == null && _TimeZone == null)
            {
                if (_IsUtcOffsetSet)
                {
                    DateTime d = Value.Add(_UtcOffset);
                    ret_val = d.ToString(c.q.cb());
                    // The sign is chosen by comparing the offset with zero and written before the
                    // offset text in c.q.ce() format.
                    if (_UtcOffset < TimeSpan.Zero)
                        ret_val += c.q.cc();
                    else
                        ret_val += c.q.cd();
                    ret_val += _UtcOffset.ToString(c.q.ce());
                }
                else
                    ret_val = Value.ToString(c.q.cb());
            }
            else
            {
                if (timezone == null)
                    timezone = _TimeZone;

                if (format == null)
                {
                    // When the target zone has the same name as the c.q.cf() zone, the time is
                    // printed through ConvertToUtc with no offset. Any other zone gets local time
                    // plus its offset at that instant.
                    if (Database.GetZone(c.q.cf()).Name == timezone.Name)
                        ret_val = timezone.ConvertToUtc(Value).ToString(c.q.cb());
                    else
                    {
                        ret_val = timezone.ConvertToLocal(Value).ToString(c.q.cb());
                        span = timezone.GetOffset(Value);
                        if (span < TimeSpan.Zero)
                            ret_val += c.q.cc();
                        else
                            ret_val += c.q.cd();
                        ret_val += span.ToString(c.q.ce());
                    }
                }
                else if (c.q.cg() == format)
                    ret_val = ((int)(timezone.ConvertToLocal(Value) - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
                else
                    ret_val = timezone.ConvertToLocal(Value).ToString(format);
            }


            return ret_val;
        }

        /// <summary>
        /// Any exception from parsing, such as a bad group value or an invalid date, gives false
        /// and a null result. Text that matches neither pattern still succeeds as a plain-text
        /// value.
        /// </summary>
        public static bool TryParse(string value, out XmltvDateTime result)
        {
            bool ret_val = false;

            try
            {
                result = Parse(value);
                ret_val = true;
            }
            catch (Exception)
            {
                result = null;
            }


            return ret_val;
        }

        public static XmltvDateTime Parse(string value)
        {
            return new XmltvDateTime(value);
        }

        /// <summary>
        /// Parses the text, then prints it in timezone with the default format. A null timezone
        /// prints by the stored offset.
        /// </summary>
        public static string Convert(string value, Zone timezone)
        {
            XmltvDateTime d = new XmltvDateTime(value);
            return d.ToString(timezone);
        }

        /// <summary>
        /// Changes only how ToString prints, and Value keeps the same UTC instant.
        /// </summary>
        public void SetTimezone(Zone zone)
        {
            _TimeZone = zone;
        }
    }

}
