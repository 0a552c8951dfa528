/*
 * Pins down, with xUnit facts and theories, how Email_Utilities and Validation turn header text,
 * session logs, dates and number strings into results. Each test feeds literal input straight to a
 * static method and compares the output. The only state shared between tests is the thread
 * culture, which the date test changes and restores in a finally block. The Words helper splits
 * space-joined results, so runs of spaces and a trailing space do not affect comparisons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Seldenix;
using Xunit;

namespace Seldenix.Tests
{
    public class EmailUtilitiesTests
    {
        /// <summary>
        /// Splits on single spaces and drops empty entries, so doubled or trailing spaces vanish,
        /// while a tab or line break would stay inside a word.
        /// </summary>
        private static string[] Words(string text)
        {
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void IsValidEmail_tells_an_address_from_other_text()
        {
            Assert.True(Email_Utilities.IsValidEmail("info@firma.de"));
            Assert.False(Email_Utilities.IsValidEmail("info at firma.de"));
            // An address wrapped in other text is rejected, so IsValidEmail is expected to judge
            // the whole string rather than search inside it.
            Assert.False(Email_Utilities.IsValidEmail("x <info@firma.de> y"));
            // A six-letter top-level label must pass, so the check cannot cap the suffix at a
            // short length.
            Assert.True(Email_Utilities.IsValidEmail("info@firma.online"));
            Assert.False(Email_Utilities.IsValidEmail(""));
            // Null must give false rather than throw.
            Assert.False(Email_Utilities.IsValidEmail(null));
        }

        [Fact]
        public void Addresses_are_pulled_out_of_a_header_lower_cased()
        {
            // A quoted display name and a mixed-case address: results are expected lower-cased and
            // in order of appearance.
            string header = "\"Hans Muster\" <Hans.Muster@Firma.DE>, Eva <eva@example.org>";
            Assert.Equal(new ArrayList { "hans.muster@firma.de", "eva@example.org" }, Email_Utilities.Parse_Mailaddresses(header));
            Assert.Equal(new List<string> { "hans.muster@firma.de", "eva@example.org" }, Email_Utilities.Parse_Mailaddresses_to_List(header));
            // The single-address extractor returns only the first address found.
            Assert.Equal("hans.muster@firma.de", Email_Utilities.ExtractAddressfromEmailString(header));
            // Each address is followed by one space, hence the trailing space after the last one.
            Assert.Equal("hans.muster@firma.de eva@example.org ", Email_Utilities.ExtractMultipleAddressesfromEmailString(header));
            // With no address the result is an empty string, not null.
            Assert.Equal("", Email_Utilities.ExtractAddressfromEmailString("no address here"));
        }

        /// <summary>
        /// Each token is scanned twice, placed between other words and alone, and both routes must
        /// agree. Brackets, parentheses, a bang or an equals sign around the address are stripped,
        /// and a leading plus is dropped while a leading underscore is kept. A hyphen, dot or
        /// underscore at the edge of either part, a doubled or second @, a domain without a dot, or
        /// a non-ASCII letter rejects the whole token.
        /// </summary>
        [Theory]
        [InlineData("<+a@b.de>", "a@b.de")]
        [InlineData("!a@b.de=", "a@b.de")]
        [InlineData("(a@b.de)", "a@b.de")]
        [InlineData("_a@b.de", "_a@b.de")]
        [InlineData("@b.de", "")]
        [InlineData("a@", "")]
        [InlineData("a@bde", "")]
        [InlineData("a@b.de@c.de", "")]
        [InlineData("a@@b.de", "")]
        [InlineData("a@-b.de", "")]
        [InlineData("a@b.de-", "")]
        [InlineData("a@_b.de", "")]
        [InlineData("a@.b.de", "")]
        [InlineData("a_@b.de", "")]
        [InlineData("-a@b.de", "")]
        [InlineData(".a@b.de", "")]
        [InlineData("a.@b.de", "")]
        [InlineData("ä@b.de", "")]
        public void Address_parsers_keep_or_drop_a_token(string token, string kept)
        {
            // Trim removes the space the joiner adds after each kept address.
            Assert.Equal(kept, Email_Utilities.ExtractMultipleAddressesfromEmailString("x " + token + " y").Trim());
            string full, local, domain;
            // The result is true exactly when something was kept, and full must hold the kept
            // text, or be empty on a miss.
            Assert.Equal(kept != "", Email_Utilities.Parse_Mailaddress(token, out full, out local, out domain));
            Assert.Equal(kept, full);
        }

        [Fact]
        public void Address_characters_follow_the_token_rules()
        {
            Assert.True(Email_Utilities.char_ok_in_mailaddress('+'));
            // The second argument selects a stricter set: '+' passes normally but fails with it,
            // while '_' passes with it.
            Assert.False(Email_Utilities.char_ok_in_mailaddress('+', true));
            Assert.True(Email_Utilities.char_ok_in_mailaddress('_', true));
            // Angle brackets, a space and the DEL control character all end a token.
            Assert.False(Email_Utilities.char_ok_in_mailaddress('<'));
            Assert.False(Email_Utilities.char_ok_in_mailaddress(' '));
            Assert.False(Email_Utilities.char_ok_in_mailaddress('\u007f'));
        }

        [Fact]
        public void An_address_list_is_joined_without_repeats()
        {
            // Duplicates are matched case-insensitively and the first occurrence keeps its place,
            // so three inputs give two entries, each lower-cased.
            ArrayList unique = Email_Utilities.Make_Emails_Unique_in_a_list(new ArrayList { "A@b.de", "c@d.de", "a@B.de" });
            Assert.Equal(new ArrayList { "a@b.de", "c@d.de" }, unique);
            Assert.Equal("a@b.de c@d.de ", Email_Utilities.ExtractMultipleAddressesfromList(unique));
            // An empty list joins to an empty string, with no trailing space.
            Assert.Equal("", Email_Utilities.ExtractMultipleAddressesfromList(new ArrayList()));
        }

        [Fact]
        public void One_address_splits_into_local_part_and_domain()
        {
            string full, local, domain;
            // A leading space, angle brackets and trailing words are skipped, and the address is
            // split at @ into full, local part and domain, all lower-cased.
            Assert.True(Email_Utilities.Parse_Mailaddress(" <Info@Firma.de> rest", out full, out local, out domain));
            Assert.Equal(new[] { "info@firma.de", "info", "firma.de" }, new[] { full, local, domain });
            Assert.Equal("firma.de", Email_Utilities.ExtractDomain("Info@Firma.de"));
        }

        [Fact]
        public void Only_the_first_token_is_split_and_a_miss_leaves_the_outs_empty()
        {
            string full, local, domain;
            // Only the first token is examined, so an address after a leading word is missed and
            // the call returns false.
            Assert.False(Email_Utilities.Parse_Mailaddress("to a@b.de", out full, out local, out domain));
            // On a miss all three outs are set to empty strings rather than left null.
            Assert.Equal(new[] { "", "", "" }, new[] { full, local, domain });
            // Text without @ gives an empty domain.
            Assert.Equal("", Email_Utilities.ExtractDomain("nobody"));
        }

        [Fact]
        public void The_display_name_is_the_first_quoted_text()
        {
            // The text between the first pair of double quotes is returned; with no quote, or an
            // opening quote that is never closed, the result is empty.
            Assert.Equal("Hans Muster", Email_Utilities.ExtractDisplaynamefromEmailString("\"Hans Muster\" <h@m.de>"));
            Assert.Equal("", Email_Utilities.ExtractDisplaynamefromEmailString("h@m.de"));
            Assert.Equal("", Email_Utilities.ExtractDisplaynamefromEmailString("\"Hans <h@m.de>"));
        }

        /// <summary>
        /// Only the text up to the first space is judged: a dotted name passes, while text with no
        /// dot, with an @, or with a leading or trailing dot, hyphen or underscore fails.
        /// </summary>
        [Theory]
        [InlineData("firma.de", true)]
        [InlineData("mail.firma.de x", true)]
        [InlineData("", false)]
        [InlineData("localhost", false)]
        [InlineData("a@firma.de", false)]
        [InlineData(".firma.de", false)]
        [InlineData("firma.de.", false)]
        [InlineData("-firma.de", false)]
        [InlineData("firma.de_", false)]
        public void Is_a_domain_reads_the_leading_token(string text, bool isDomain)
        {
            Assert.Equal(isDomain, Email_Utilities.is_a_domain(text));
        }

        [Fact]
        public void The_last_server_reply_is_read_from_a_session_log()
        {
            // The SMTP log marks line ends with a literal <CRLF> text, while the POP3 log uses
            // real line breaks; each reader returns the final non-empty reply line.
            Assert.Equal("250 OK queued", Email_Utilities.Chilkat_extract_Serverresponse_from_SMTP_Sessionlog("220 mx ready<CRLF>MAIL FROM:<a@b.de><CRLF>250 OK queued<CRLF>", "last"));
            Assert.Equal("+OK 2 messages", Email_Utilities.Chilkat_extract_Serverresponse_from_POP3_Sessionlog("+OK ready\r\nSTAT\r\n+OK 2 messages\r\n"));
        }

        [Fact]
        public void Session_logs_fall_back_when_short_and_lose_a_leading_angle()
        {
            // A log that trims to two characters is treated as too short, so the fallback argument
            // comes back; a six-character reply is returned as it is.
            Assert.Equal("451 busy", Email_Utilities.Chilkat_extract_Serverresponse_from_SMTP_Sessionlog(" ok ", "451 busy"));
            Assert.Equal("250 ok", Email_Utilities.Chilkat_extract_Serverresponse_from_SMTP_Sessionlog("250 ok", "451 busy"));
            // The POP3 reader has no fallback and returns the trimmed text even when it is short.
            Assert.Equal("ok", Email_Utilities.Chilkat_extract_Serverresponse_from_POP3_Sessionlog(" ok "));
            // Only a leading '<' is stripped; the closing '>' stays.
            Assert.Equal("-ERR gone>", Email_Utilities.Chilkat_extract_Serverresponse_from_POP3_Sessionlog("+OK\r\n<-ERR gone>"));
        }

        [Fact]
        public void IPv4_addresses_are_pulled_out_of_text()
        {
            // Dotted quads are found anywhere, including inside square brackets, in order of
            // appearance; a clock time is skipped because ':' is not an IP character.
            ArrayList ips = Email_Utilities.Parse_IPs("from mx (mx [192.0.2.17]) by 198.51.100.4 at 12:00");
            Assert.Equal(new ArrayList { "192.0.2.17", "198.51.100.4" }, ips);
            Assert.Equal("192.0.2.17", Email_Utilities.ExtractIP("from mx (mx [192.0.2.17])"));
            // Three dotted numbers do not form an address, so ExtractIP returns an empty string.
            Assert.Equal("", Email_Utilities.ExtractIP("version 1.2.3"));
        }

        /// <summary>
        /// Each candidate is glued between letters, so the scanner must cut it at non-IP
        /// characters. It keeps exactly four dot-separated parts, each from 0 to 255, and drops the
        /// token if any part is empty or over 255, or if there are more or fewer than four parts.
        /// </summary>
        [Theory]
        [InlineData("0.0.0.0", true)]
        [InlineData("255.255.255.255", true)]
        [InlineData("256.1.1.1", false)]
        [InlineData("1.2.3.256", false)]
        [InlineData("1.2.3", false)]
        [InlineData(".1.2.3", false)]
        [InlineData("1..2.3", false)]
        [InlineData("1.2..3", false)]
        [InlineData("1.2.3.", false)]
        [InlineData("1.2.3.4.", false)]
        [InlineData("1.2.3..4", false)]
        [InlineData("1.2.3.4.5", false)]
        public void Parse_IPs_keeps_or_drops_a_token(string token, bool kept)
        {
            // ExtractIP gives the first kept address, or an empty string.
            Assert.Equal(kept ? token : "", Email_Utilities.ExtractIP("x" + token + "x"));
        }

        [Fact]
        public void Ip_characters_are_digits_and_dots()
        {
            Assert.True(Email_Utilities.char_ok_in_ip('7'));
            Assert.True(Email_Utilities.char_ok_in_ip('.'));
            Assert.False(Email_Utilities.char_ok_in_ip(':'));
        }

        [Fact]
        public void A_date_is_formatted_for_a_mail_header_with_its_offset()
        {
            // The test run sets TZ=Europe/Berlin (test.runsettings): +0100 in winter, +0200 in summer.
            // A German culture must not change the English day and month names.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The offset comes from the local zone for each date, so winter and summer values
                // differ; the day of month is zero-padded to two digits.
                Assert.Equal("Thu, 15 Jan 2026 08:05:09 +0100", Email_Utilities.GetRFC822Date(new DateTime(2026, 1, 15, 8, 5, 9)));
                Assert.Equal("Wed, 01 Jul 2026 12:00:00 +0200", Email_Utilities.GetRFC822Date(new DateTime(2026, 7, 1, 12, 0, 0)));
            }
            finally
            {
                // Restoring in finally keeps the German culture from leaking into later tests on
                // this thread even when an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Received_for_clauses_give_their_recipients()
        {
            // Only the address after 'for' is expected, lower-cased and without angle brackets;
            // the host names, IP and trailing date add nothing.
            string received = "from mx.a.de (mx.a.de [192.0.2.1]) by mx.b.de with ESMTP id 4711 for <Bob@B.de>; Tue, 8 Dec 2026 10:00:00 +0100";
            Assert.Equal(new[] { "bob@b.de" }, Words(Email_Utilities.parse_received_for(received)));
        }

        /// <summary>
        /// Collection starts after 'for' or 'for:'. Clauses such as envelope-from, envelope-sender,
        /// sender, env-from and smtp-auth keep their address out of the result, and a later 'for'
        /// resumes collecting. A line with only 'from' gives nothing.
        /// </summary>
        [Theory]
        [InlineData("by x.de (envelope-from <s@x.de>) for a@b.de", "a@b.de")]
        [InlineData("by x.de for a@b.de envelope-sender s@x.de", "a@b.de")]
        [InlineData("for a@b.de (sender s@x.de) id 1", "a@b.de")]
        [InlineData("for a@b.de env-from s@x.de for c@d.de", "a@b.de c@d.de")]
        [InlineData("for:a@b.de smtp-auth s@x.de", "a@b.de")]
        [InlineData("from s@x.de by mx.b.de", "")]
        public void Received_for_stops_at_sender_clauses(string received, string recipients)
        {
            // Words on both sides makes the comparison ignore how many spaces separate the
            // results.
            Assert.Equal(Words(recipients), Words(Email_Utilities.parse_received_for(received)));
        }

        [Fact]
        public void Text_turns_into_a_number_or_zero()
        {
            // Surrounding spaces are allowed, and a leading minus gives a negative value.
            Assert.Equal(42, Email_Utilities.String_to_Int32_or_zero(" 42 "));
            Assert.Equal(-7, Validation.String_to_Int32_or_zero("-7"));
            // Letters, empty text, null and a value beyond the Int32 range all give zero from both
            // classes instead of an exception.
            foreach (string text in new[] { "x", "", null, "99999999999" })
            {
                Assert.Equal(0, Email_Utilities.String_to_Int32_or_zero(text));
                Assert.Equal(0, Validation.String_to_Int32_or_zero(text));
            }
            Assert.True(Validation.String_Int32_is_convertable("0"));
            // A decimal fraction does not count as an Int32, even though zero does.
            Assert.False(Validation.String_Int32_is_convertable("1.5"));
        }
    }
}
