/*
 * Checks a WinForms TextBox for emptiness, an e-mail address, a whole number with optional limits,
 * a comma-separated domain list or an existing file, using Email_Utilities for the address and
 * domain rules. Each TextBox check returns true when the value fails, after setting a message on
 * the ErrorProvider. If both a TabControl and a TabPage are given, it also switches to that page.
 * Otherwise it returns false and leaves the ErrorProvider untouched. Each short overload passes
 * null for both tab arguments. Two string-only helpers at the end parse Int32 values without any
 * control.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Seldenix
{
    public class Validation
    {

        public static bool NotEmpty(TextBox tb, ErrorProvider errorProvider1)
        {
            return NotEmpty(tb, errorProvider1, null, null);
        }
        /// <summary>
        /// Only Length is tested, so a value of spaces counts as filled in.
        /// </summary>
        public static bool NotEmpty(TextBox tb, ErrorProvider errorProvider1, TabControl tc, TabPage page)
        {
            if (tb.Text.Length == 0)
            {
                errorProvider1.SetError(tb, "This is a required value");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            return false;
        }

        public static bool IsEmailNotDotLocal(TextBox tb, ErrorProvider errorProvider1)
        {
            return IsEmailNotDotLocal(tb, errorProvider1, null, null);
        }
        public static bool IsEmailNotDotLocal(TextBox tb, ErrorProvider errorProvider1, TabControl tc, TabPage page)
        {
            if( IsEmail(tb, errorProvider1, tc, page)){ return true; }
            if (tb.Text.IndexOf(".local") >= 0 || tb.Text.IndexOf(".lokal") >= 0)
            {
                errorProvider1.SetError(tb, "Can not be a .local address. Please use real internet address.");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            return false;
        
        }


        public static bool IsEmail(TextBox tb, ErrorProvider errorProvider1)
        {
            return IsEmail(tb, errorProvider1, null,null);
        }

        public static bool IsEmail(TextBox tb, ErrorProvider errorProvider1, TabControl tc,TabPage page)
        {
            if (tb.Text.Length == 0)
            {
                errorProvider1.SetError(tb, "This is a required value");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            if (!Email_Utilities.IsValidEmail(tb.Text))
            {
                errorProvider1.SetError(tb, "Must be a valid email address");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            return false;
        }

        public static bool IsNumber(TextBox tb, ErrorProvider errorProvider1)
        {
            return IsNumber(tb, errorProvider1, null,null);
        }
        /// <summary>
        /// Int32.TryParse with the current culture accepts a sign and surrounding whitespace but no
        /// decimal point. So " -5 " passes, while "3.5" or a value beyond the Int32 range fails.
        /// </summary>
        public static bool IsNumber(TextBox tb, ErrorProvider errorProvider1, TabControl tc, TabPage page)
        {
            if (tb.Text.Length == 0)
            {
                errorProvider1.SetError(tb, "This is a required value");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            Int32 n = 0;
            bool isNumeric = Int32.TryParse(tb.Text, out n);
            if (!isNumeric)
            {
                errorProvider1.SetError(tb, "Must be a number");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            return false;
        }

        public static bool IsNumberNotZero(TextBox tb, ErrorProvider errorProvider1)
        {
            return IsNumberNotZero(tb, errorProvider1, null, null);
        }
        /// <summary>
        /// Negative numbers pass; only a parsed zero is rejected, so "-0" and "000" fail too.
        /// </summary>
        public static bool IsNumberNotZero(TextBox tb, ErrorProvider errorProvider1, TabControl tc, TabPage page)
        {
            if (tb.Text.Length == 0)
            {
                errorProvider1.SetError(tb, "This is a required value");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            int n = 0;
            bool isNumeric = Int32.TryParse(tb.Text, out n);
            if (!isNumeric)
            {
                errorProvider1.SetError(tb, "Must be a number");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            if (n == 0)
            {
                errorProvider1.SetError(tb, "Can not be zero");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            return false;
        }

        public static bool IsNumberMinMax(TextBox tb, int min, int max, ErrorProvider errorProvider1)
        {
            return IsNumberMinMax(tb, min, max, errorProvider1, null, null);
        }
        /// <summary>
        /// Both limits are inclusive and min is tested first. With min 1 and max 100, "0" reports
        /// "Must be at least 1", and "101" reports the upper limit.
        /// </summary>
        public static bool IsNumberMinMax(TextBox tb, int min, int max, ErrorProvider errorProvider1, TabControl tc, TabPage page)
        {
            if (tb.Text.Length == 0)
            {
                errorProvider1.SetError(tb, "This is a required value");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            int n = 0;
            bool isNumeric = Int32.TryParse(tb.Text, out n);
            if (!isNumeric)
            {
                errorProvider1.SetError(tb, "Must be a number");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            if (n < min)
            {
                errorProvider1.SetError(tb, "Must be at least " + min.ToString());
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            if (n > max)
            {
                errorProvider1.SetError(tb, "Can not be larger than " + max.ToString());
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            return false;
        }



        public static bool IsDomainList(TextBox tb, ErrorProvider errorProvider1)
        {
            return IsDomainList(tb, errorProvider1, null,null);
        }
        /// <summary>
        /// Each comma-separated part is trimmed and passed to is_a_domain, and the first failing
        /// part stops the loop. A trailing comma leaves an empty part, which fails. "a.de b" passes
        /// because is_a_domain reads only up to the space.
        /// </summary>
        public static bool IsDomainList(TextBox tb, ErrorProvider errorProvider1, TabControl tc, TabPage page)
        {
            if (tb.Text.Length == 0)
            {
                errorProvider1.SetError(tb, "This is a required value");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            string[] splitdomains = tb.Text.Split(new char[] { ',' });

            foreach (string thestr in splitdomains)
            {
                if (!Email_Utilities.is_a_domain(thestr.Trim()))
                {
                    errorProvider1.SetError(tb, "Must be a domain or a comma-separated list of domains");
                    if (tc != null && page != null)
                    {
                        tc.SelectedTab = page;
                    }
                    return true;
                }
            }
            return false;
        }

        public static bool IsExistingFilename(TextBox tb, ErrorProvider errorProvider1)
        {
            return IsExistingFilename(tb, errorProvider1, null, null);
        }
        /// <summary>
        /// File.Exists resolves a relative path against the current directory and returns false for
        /// a directory or an inaccessible path, so both report "File must exist".
        /// </summary>
        public static bool IsExistingFilename(TextBox tb, ErrorProvider errorProvider1, TabControl tc, TabPage page)
        {
            if (tb.Text.Length == 0)
            {
                errorProvider1.SetError(tb, "This is a required value");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            if (!File.Exists(tb.Text))
            {
                errorProvider1.SetError(tb, "File must exist");
                if (tc != null && page != null)
                {
                    tc.SelectedTab = page;
                }
                return true;
            }
            return false;
        }



        /// <summary>
        /// True when instr parses as an Int32 under the same rules as IsNumber.
        /// </summary>
        public static bool String_Int32_is_convertable(string instr)
        {
            Int32 n = 0;
            return Int32.TryParse(instr, out n);
        }
        /// <summary>
        /// A failed parse, including null, gives 0, matching
        /// Email_Utilities.String_to_Int32_or_zero.
        /// </summary>
        public static Int32 String_to_Int32_or_zero(string instr)
        {
            Int32 n = 0;
            bool isNumeric = Int32.TryParse(instr, out n);
            return (isNumeric ? n : 0);
        }
    }
}
