/*
 * Finds and checks e-mail addresses, domains and IPv4 addresses in free text such as header
 * values, and pulls the final server line out of SMTP and POP3 session logs. Parse_Mailaddresses,
 * Parse_Mailaddress and is_a_domain cut tokens with char_ok_in_mailaddress and then apply the same
 * local-part and domain checks. The two scanners use its stricter first-character rule to skip
 * leading junk and to trim trailing junk. The address, domain and IP Extract helpers wrap those
 * scanners or Parse_IPs, and parse_received_for feeds each Received-header token through the
 * address scanner. IsValidEmail uses a separate regex. All members are static and share no state.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;


namespace Seldenix
{
    public class Email_Utilities
    {
        public static bool IsValidEmail(string email)
        {
            Regex rx = new Regex(@"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$",RegexOptions.IgnorePatternWhitespace);
            bool ok = false;
            if (String.IsNullOrEmpty(email))
            {
                ok = false;
            }
            else
            {
                ok = rx.IsMatch(email);
            }
            return ok;
        }

        /// <summary>
        /// Returns the first scanned address, already lower case, or "" when none is found. instr
        /// must not be null, because the scanner calls ToLower on it.
        /// </summary>
        public static string ExtractAddressfromEmailString(string instr)
        {
            System.Collections.ArrayList adrs = Parse_Mailaddresses(instr);
            if (adrs.Count == 0)
            {
                return "";
            }
            return adrs[0].ToString().ToLower();
        }
        public static string ExtractMultipleAddressesfromList(System.Collections.ArrayList adrs)
        {
            string returnstr = "";
            foreach (String thestr in adrs)
            {
                returnstr = returnstr + thestr + " ";
            }
            return returnstr;
        }
        public static System.Collections.ArrayList Make_Emails_Unique_in_a_list(System.Collections.ArrayList adrs_in)
        {
            
            System.Collections.ArrayList adrs = new System.Collections.ArrayList();
            
            foreach (string item in adrs_in)
            {
                string thestr = item.ToLower();
                bool exists = false;
                foreach (string thestr2 in adrs)
                {
                    if (thestr == thestr2)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                   adrs.Add(thestr);
                }
            }
            
            return adrs;
        }
        /// <summary>
        /// Joins the scanned addresses the same way as ExtractMultipleAddressesfromList: lower case
        /// with a trailing space, or "" when none is found.
        /// </summary>
        public static string ExtractMultipleAddressesfromEmailString(string instr)
        {
            System.Collections.ArrayList adrs = Parse_Mailaddresses(instr);
            string returnstr = "";
            foreach (String thestr in adrs)
            {
                returnstr = returnstr + thestr + " ";
            }
            return returnstr;
        }
        //========
        public  static bool char_ok_in_mailaddress(char achar)
        {
            // Applies the inside-a-token rules, which allow characters such as '!' and '+' that
            // the first-character rule rejects.
            return char_ok_in_mailaddress(achar, false);
        }
        /// <summary>
        /// Only printable ASCII from '!' to '~' can pass, and the listed specials are rejected
        /// everywhere. With firstchar set, it also rejects !#$%&amp;'*+/=?~. The scanners use that
        /// stricter mode both to skip into a token and to trim its end. '@', '.', '_' and '-' pass
        /// in either mode, so the scanners test them separately.
        /// </summary>
        public static bool char_ok_in_mailaddress(char achar, bool firstchar)
        {
            if (achar <= 32) { return false; }//no control chars or SPACE or tab
            if (achar >= 127) { return false; }//no non-ascii chars or DEL char
            switch (achar)
            {
                case '"': { return false; }
                case '(': { return false; }
                case ')': { return false; }
                case ',': { return false; }
                case '<': { return false; }
                case '>': { return false; }
                case '[': { return false; }
                case ']': { return false; }
                case ';': { return false; }
                case ':': { return false; }
                case '\\': { return false; }
                case '|': { return false; }
                case '?': { return false; }
                default:
                    {
                        if (firstchar)
                        //These are stricter guidelines for first char
                        {
                            switch (achar)
                            {
                                case '!': { return false; }
                                case '#': { return false; }
                                case '$': { return false; }
                                case '%': { return false; }
                                case '&': { return false; }
                                case '\'': { return false; }
                                case '*': { return false; }
                                case '+': { return false; }
                                case '/': { return false; }
                                case '=': { return false; }
                                case '?': { return false; }
                                case '~': { return false; }
                                default: { break; }
                            }
                        }
                        break;
                    }
            }
            return true;
        }
        public static string ExtractDisplaynamefromEmailString(string instr)
        {
            if (instr.IndexOf("\"") < 0) { return ""; }
            string thestr = instr.Substring(instr.IndexOf("\"") + 1);
            if (thestr.IndexOf("\"") < 0) { return ""; }
            return thestr.Substring(0, thestr.IndexOf("\""));
        }
        public static  List<string> Parse_Mailaddresses_to_List(string instr)
        {
            System.Collections.ArrayList adrs = Parse_Mailaddresses(instr);
            List<string> newadrs = new List<string>();
            foreach (string thestr in adrs)
            {
                newadrs.Add(thestr);
            }
            return newadrs;
        }
        /// <summary>
        /// Collects every token that passes the address checks, lower-cased, in order, with
        /// duplicates kept. Each pass skips characters not allowed first, reads the longest run of
        /// allowed characters, then trims trailing characters not allowed first. The reading step
        /// always consumes a character when any remain, because anything allowed first is also
        /// allowed inside, so the loop ends.
        /// </summary>
        public static System.Collections.ArrayList Parse_Mailaddresses(string instr)
        {
            string currentstr;
            string findstr = instr;
            findstr = findstr.ToLower();
            System.Collections.ArrayList adrlist = new System.Collections.ArrayList();
            while (findstr.Length > 0)
            {
                currentstr = "";
                while (findstr.Length > 0 && !char_ok_in_mailaddress(findstr[0], true))
                {
                    findstr = findstr.Substring(1);
                }
                
                while (findstr.Length > 0 && char_ok_in_mailaddress(findstr[0]))
                {

                    currentstr += findstr[0];
                    findstr = findstr.Substring(1);
                }

                while (currentstr.Length > 0 && !char_ok_in_mailaddress(currentstr[currentstr.Length - 1], true))
                {
                    currentstr = currentstr.Substring(0, currentstr.Length - 1);
                }

                currentstr = currentstr.ToLower();

                if (currentstr.IndexOf("@", 0) > 0 && currentstr.IndexOf("@", 0) < (currentstr.Length - 1))
                {
                    string domain = currentstr.Substring(currentstr.IndexOf("@", 0) + 1);
                    // The domain may not contain a second "@" anywhere, and it needs a dot after
                    // its first character.
                    if (domain.IndexOf("@", 0) < 0 && domain.IndexOf(".", 0) > 0)
                    {
                        if (domain.Substring(0, 1) != "_"
                            && domain.Substring(domain.Length - 1) != "_"
                            && domain.Substring(0, 1) != "-"
                            && domain.Substring(domain.Length - 1) != "-"
                            && domain.Substring(0, 1) != "."
                            && domain.Substring(domain.Length - 1) != "."
                            )
                        {

                            string localpart = currentstr.Substring(0, currentstr.IndexOf("@", 0));
                            if (localpart.Length >= 1)
                            {
                                if (localpart.Substring(localpart.Length - 1) != "_"
                                    && localpart.Substring(0, 1) != "-"
                                    && localpart.Substring(localpart.Length - 1) != "-"
                                    && localpart.Substring(0, 1) != "."
                                    && localpart.Substring(localpart.Length - 1) != "."
                                    )
                                {
                                    adrlist.Add(currentstr);
                                }
                            }
                        }
                    }
                }


            }
            return adrlist;
        }

        /// <summary>
        /// Applies the same rules as Parse_Mailaddresses to the first token only. The out values
        /// are "" whenever it returns false.
        /// </summary>
        public static bool Parse_Mailaddress(string instr, out string fulladdress, out string localpart, out string domainpart)
        {
            string currentstr;
            string findstr = instr;
            findstr = findstr.ToLower();
            fulladdress = "";
            localpart = "";
            domainpart = "";
            currentstr = "";
            while (findstr.Length > 0 && !char_ok_in_mailaddress(findstr[0], true))
            {
                findstr = findstr.Substring(1);
            }

            while (findstr.Length > 0 && char_ok_in_mailaddress(findstr[0]))
            {
                currentstr += findstr[0];
                findstr = findstr.Substring(1);
            }

            while (currentstr.Length > 0 && !char_ok_in_mailaddress(currentstr[currentstr.Length - 1], true))
            {
                currentstr = currentstr.Substring(0, currentstr.Length - 1);
            }

            currentstr = currentstr.ToLower();

            // Each early return mirrors one condition of the nested checks in Parse_Mailaddresses.
            // domainpart is everything after the first @, and localpart is everything before it.
            if (currentstr.IndexOf("@", 0) <= 0) { return false; }
            if (currentstr.IndexOf("@", 0) >= (currentstr.Length - 1)) { return false; }
            string domain = currentstr.Substring(currentstr.IndexOf("@", 0) + 1);
            if (domain.IndexOf("@", 0) >= 0) { return false; }
            if (domain.IndexOf(".", 0) <= 0) { return false; }
            if (domain.Substring(0, 1) == "_") { return false; }
            if (domain.Substring(domain.Length - 1) == "_") { return false; }
            if (domain.Substring(0, 1) == "-") { return false; }
            if (domain.Substring(domain.Length - 1) == "-") { return false; }
            if (domain.Substring(0, 1) == ".") { return false; }
            if (domain.Substring(domain.Length - 1) == ".") { return false; }
            string lpart = currentstr.Substring(0, currentstr.IndexOf("@", 0));
            if (lpart.Length < 1) { return false; }
            if (lpart.Substring(lpart.Length - 1) == "_") { return false; }
            if (lpart.Substring(0, 1) == "-") { return false; }
            if (lpart.Substring(lpart.Length - 1) == "-") { return false; }
            if (lpart.Substring(0, 1) == ".") { return false; }
            if (lpart.Substring(lpart.Length - 1) == ".") { return false; }
            fulladdress = currentstr;
            localpart = lpart;
            domainpart = domain;
            return true;
        }
        public static string ExtractDomain(string in_address)
        {
            string fulladdress;
            string localpart;
            string domainpart;

            if (!Parse_Mailaddress(in_address, out fulladdress, out localpart, out domainpart)) { return ""; }
            return domainpart;
        }

        /// <summary>
        /// Reads only the leading run of characters allowed inside an address, so "example.com
        /// more" is judged as "example.com". That run must contain no @, have a dot after its first
        /// character, and not start or end with _, - or .. A blank istr gives an empty run, which
        /// fails the dot test before any Substring call and returns false. No first-character rule
        /// applies here, so "!a.de" passes.
        /// </summary>
        public static bool is_a_domain(string istr)
        {
            string domain = "";
            while (istr.Length > 0 && char_ok_in_mailaddress(istr[0]))
            {

                domain += istr[0];
                istr = istr.Substring(1);
            }

            if (domain.IndexOf("@", 0) >= 0) { return false; }

            if (domain.IndexOf(".", 0) <= 0) { return false; }
            if (domain.Substring(0, 1) == "_") { return false; }
            if (domain.Substring(domain.Length - 1) == "_") { return false; }
            if (domain.Substring(0, 1) == "-") { return false; }
            if (domain.Substring(domain.Length - 1) == "-") { return false; }
            if (domain.Substring(0, 1) == ".") { return false; }
            if (domain.Substring(domain.Length - 1) == ".") { return false; }
            return true;
        }

        /// <summary>
        /// Returns the text after the last CRLF. Literal &lt;CRLF&gt; markers become real breaks,
        /// one trailing break is removed, and leading characters are dropped until no CRLF remains.
        /// For example, "220 ready&lt;CRLF&gt;250 OK&lt;CRLF&gt;" becomes "220 ready\r\n250 OK",
        /// then "\n250 OK", then "250 OK". A trimmed log of two characters or fewer is replaced by
        /// LastSmtpStatus.
        /// </summary>
        public static string Chilkat_extract_Serverresponse_from_SMTP_Sessionlog(string Sessionlog, string LastSmtpStatus)
        {
            string response = Sessionlog;
            response = response.Trim();
            if (response.Length > 2)
            {
                response = response.Replace("<CRLF>", "\r\n");
                if (response.Substring(response.Length - 2, 2) == "\r\n")
                {
                    response = response.Substring(0, response.Length - 2);
                }

                while (response.IndexOf("\r\n") >= 0 && response.Length > 1)
                {
                    response = response.Substring(1);
                }
                // Dropping stops on the \n of the last CRLF; this removes it.
                if (response.Length > 1 && response.Substring(0, 1) == "\n")
                {
                    response = response.Substring(1);
                }

            }
            else
            {

                response = LastSmtpStatus;
            }
            return response;

        }
        /// <summary>
        /// Works like the SMTP variant but without &lt;CRLF&gt; replacement or a fallback, so a
        /// trimmed log of two characters or fewer is returned as trimmed. A leading "&lt;" on the
        /// remaining text is also removed.
        /// </summary>
        public static string Chilkat_extract_Serverresponse_from_POP3_Sessionlog(string Sessionlog)
        {
            string response = Sessionlog;
            response = response.Trim();
            if (response.Length > 2)
            {
                if (response.Substring(response.Length - 2, 2) == "\r\n")
                {
                    response = response.Substring(0, response.Length - 2);
                }

                while (response.IndexOf("\r\n") >= 0 && response.Length > 1)
                {
                    response = response.Substring(1);
                }
                if (response.Length > 1 && response.Substring(0, 1) == "\n")
                {
                    response = response.Substring(1);
                }
                if (response.IndexOf("<") == 0)
                {
                    response = response.Substring(1);
                }

            }
            return response;

        }
        /// <summary>
        /// A failed parse, including null, empty or out-of-range text, gives 0, so "0" and "abc"
        /// both return 0.
        /// </summary>
        public static Int32 String_to_Int32_or_zero(string instr)
        {
            Int32 n = 0;
            bool isNumeric = Int32.TryParse(instr, out n);
            return (isNumeric ? n : 0);
        }
        public static System.Collections.ArrayList Parse_IPs(string instr)
        {
            System.Collections.ArrayList ips = new System.Collections.ArrayList();
            string findstr = instr;
            findstr = findstr.ToLower();
            while (findstr.Length > 0)
            {
                string currentstr;
                while (findstr.Length > 0 && !char_ok_in_ip(findstr[0]))
                {
                    findstr = findstr.Substring(1);
                }

                currentstr = "";
                while (findstr.Length > 0 && char_ok_in_ip(findstr[0]))
                {
                    currentstr += findstr[0];
                    findstr = findstr.Substring(1);
                }

                currentstr = currentstr.ToLower();
                string splitter = currentstr;
                // Each dot must follow at least one character, so ".1.2.3.4" and "1..2.3.4" are
                // rejected at these IndexOf tests.
                if (splitter.IndexOf(".", 0) > 0)
                {
                    string sone = splitter.Substring(0, splitter.IndexOf(".", 0));
                    if (sone.Length >= 1)
                    {
                        splitter = splitter.Substring(sone.Length + 1);
                        if (splitter.IndexOf(".", 0) > 0)
                        {
                            string stwo = splitter.Substring(0, splitter.IndexOf(".", 0));
                            if (stwo.Length >= 1)
                            {
                                splitter = splitter.Substring(stwo.Length + 1);
                                if (splitter.IndexOf(".", 0) > 0)
                                {
                                    string sthree = splitter.Substring(0, splitter.IndexOf(".", 0));
                                    if (sthree.Length >= 1)
                                    {
                                        splitter = splitter.Substring(sthree.Length + 1);
                                        string sfour = splitter;
                                        // A fourth dot anywhere in sfour rejects the token, as in
                                        // "1.2.3..4" or "1.2.3.4.".
                                        if (sfour.IndexOf(".", 0) < 0)
                                        {
                                            if (sfour.Length >= 1 )
                                            {
                                                // A part too long for Int32 fails to parse and so rejects
                                                // the token, as in "99999999999.1.1.1".
                                                Int32 part;
                                                if (Int32.TryParse(sone, out part) && part >= 0 && part <= 255)
                                                {
                                                    if (Int32.TryParse(stwo, out part) && part >= 0 && part <= 255)
                                                    {
                                                        if (Int32.TryParse(sthree, out part) && part >= 0 && part <= 255)
                                                        {
                                                            if (Int32.TryParse(sfour, out part) && part >= 0 && part <= 255)
                                                            {
                                                                ips.Add(currentstr);


                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            return ips;
        }
        /// <summary>
        /// Only ASCII digits and the dot qualify; anything else ends an IP token.
        /// </summary>
        public static bool char_ok_in_ip(char achar)
        {
            if (achar >= '0' && achar <= '9') { return true; }
            if (achar == '.') { return true; }
            return false;
        }
        public static string ExtractIP(string instr)
        {
            System.Collections.ArrayList ips = Parse_IPs(instr);
            if (ips.Count > 0) { return ips[0].ToString(); }
            return "";
        }
        /// <summary>
        /// Formats dt with the local UTC offset in force at dt. Only whole
        /// hours are used, so a +05:30 zone gives "+0500", and zero gives "+0000" because the sign
        /// defaults to "+". Any digits in offsetstr sit inside a custom format, where the digit
        /// characters are copied literally.
        /// </summary>
        public static string GetRFC822Date(System.DateTime dt)
        {
            // TimeSpan.Hours carries the offset's sign, so -07:00 gives -7, and the branch below
            // builds "-07".
            int hours = System.TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours;
            string offsetstr = "+" + hours.ToString().PadLeft(2, '0');
            if (hours < 0)
            {
                int poshours = hours * -1;
                offsetstr = "-" + poshours.ToString().PadLeft(2, '0');
            }


            // PadRight appends "00" for minutes, turning "+01" into "+0100". The invariant culture
            // keeps day and month abbreviations in English whatever the locale.
            return dt.ToString("ddd, dd MMM yyyy HH:mm:ss " + offsetstr.PadRight(5, '0'), System.Globalization.CultureInfo.InvariantCulture);
        }
        //========
        public static string parse_received_for(string parsestr)
        {

            string foundaddresses = "";
            string findstr = parsestr;
            bool foundfor = false;
            while (findstr.Length > 0)
            {
                string currentstr = "";
                while (findstr.Length > 0 && findstr.Substring(0, 1) != " " && findstr.Substring(0, 1) != "\t" && findstr.Substring(0, 1) != "(" && findstr.Substring(0, 1) != ")" && findstr.Substring(0, 1) != "[" && findstr.Substring(0, 1) != "]" && findstr.Substring(0, 1) != ":")
                {

                    currentstr += findstr.Substring(0, 1);
                    findstr = findstr.Substring(1);
                }
                // foundfor persists across tokens, so every address between "for" and the next
                // stop word is collected.
                if (currentstr == "for")
                {
                    foundfor = true;
                }
                if (currentstr == "envelope-sender")
                {
                    foundfor = false;
                }
                if (currentstr == "envelope-from")
                {
                    foundfor = false;
                }
                if (currentstr == "sender")
                {
                    foundfor = false;
                }
                if (currentstr == "smtp-auth")
                {
                    foundfor = false;
                }
                if (currentstr == "env-from")
                {
                    foundfor = false;
                }
                string adrs = "";
                // adrs ends with a space even when the token holds no address, so while foundfor
                // is set each token adds whitespace to the result.
                adrs = adrs + ExtractMultipleAddressesfromEmailString(currentstr) + " ";
                if (adrs != "")
                {
                    if (foundfor)
                    {
                        foundaddresses = foundaddresses + adrs + " ";
                    }
                }
                // Consuming all consecutive separators guarantees progress: a pass starting on a
                // separator reads an empty token, and the separator is consumed here.
                while (findstr.Length > 0 &&
                    (
                    findstr.Substring(0, 1) == " " ||
                    findstr.Substring(0, 1) == "\t" ||
                    findstr.Substring(0, 1) == "(" ||
                    findstr.Substring(0, 1) == ")" ||
                    findstr.Substring(0, 1) == "[" ||
                    findstr.Substring(0, 1) == "]" ||
                    findstr.Substring(0, 1) == ":"
                    )
                )
                {
                    findstr = findstr.Substring(1);
                }
            }
            return foundaddresses;
        }
    }
}
