/*
 * Exercises the Validation checks on a WinForms TextBox, an ErrorProvider and, optionally, a
 * TabControl. A check returns true when the field is bad and stores its message in the
 * ErrorProvider for that TextBox. When given both a TabControl and a TabPage it also selects that
 * page, so the faulty field comes into view. A passing field leaves the message empty and the tab
 * unchanged. The Check helper routes one name to either overload, so every case runs once with
 * tabs and once without.
 */
using System.Windows.Forms;
using Seldenix;
using Xunit;

namespace Seldenix.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// Every check reports an empty field with this exact text before any format test, so these
        /// strings are compared verbatim with GetError.
        /// </summary>
        private const string Required = "This is a required value";
        private const string NotANumber = "Must be a number";

        // Calls the named check as a settings form does: with its TabControl and TabPage, or without.
        private static bool Check(string check, TextBox tb, ErrorProvider errors, TabControl tc, TabPage page)
        {
            // Either argument being non-null picks the tab overload.
            bool tabs = tc != null || page != null;
            switch (check)
            {
                case "NotEmpty": return tabs ? Validation.NotEmpty(tb, errors, tc, page) : Validation.NotEmpty(tb, errors);
                case "IsEmail": return tabs ? Validation.IsEmail(tb, errors, tc, page) : Validation.IsEmail(tb, errors);
                case "IsEmailNotDotLocal": return tabs ? Validation.IsEmailNotDotLocal(tb, errors, tc, page) : Validation.IsEmailNotDotLocal(tb, errors);
                case "IsNumber": return tabs ? Validation.IsNumber(tb, errors, tc, page) : Validation.IsNumber(tb, errors);
                case "IsNumberNotZero": return tabs ? Validation.IsNumberNotZero(tb, errors, tc, page) : Validation.IsNumberNotZero(tb, errors);
                // The range overloads are always given 10 and 20 here, and the theory's boundary
                // rows depend on these limits.
                case "IsNumberMinMax": return tabs ? Validation.IsNumberMinMax(tb, 10, 20, errors, tc, page) : Validation.IsNumberMinMax(tb, 10, 20, errors);
                case "IsDomainList": return tabs ? Validation.IsDomainList(tb, errors, tc, page) : Validation.IsDomainList(tb, errors);
                // Any unmatched name, IsExistingFilename included, falls through to the file
                // check.
                default: return tabs ? Validation.IsExistingFilename(tb, errors, tc, page) : Validation.IsExistingFilename(tb, errors);
            }
        }

        // A settings form's TabControl with "General" shown and "Mail" behind it.
        private static TabControl TwoTabs(out TabPage first, out TabPage page)
        {
            TabControl tc = new TabControl();
            first = new TabPage("General");
            page = new TabPage("Mail");
            // The first page added ends up selected, so a passing check is expected to leave
            // "General" in front.
            tc.TabPages.Add(first);
            tc.TabPages.Add(page);
            return tc;
        }

        /// <summary>
        /// 10 and 20 both pass, so the range is inclusive, and IsNumber accepts surrounding spaces
        /// and a minus sign. In IsDomainList an empty item between commas fails, while a space
        /// after a comma is allowed. Both .local and .lokal endings are refused.
        /// </summary>
        [Theory]
        [InlineData("NotEmpty", "", Required)]
        [InlineData("NotEmpty", "x", "")]
        [InlineData("IsEmail", "", Required)]
        [InlineData("IsEmail", "admin at firma.de", "Must be a valid email address")]
        [InlineData("IsEmail", "admin@firma.de", "")]
        [InlineData("IsEmailNotDotLocal", "", Required)]
        [InlineData("IsEmailNotDotLocal", "admin", "Must be a valid email address")]
        [InlineData("IsEmailNotDotLocal", "admin@firma.local", "Can not be a .local address. Please use real internet address.")]
        [InlineData("IsEmailNotDotLocal", "admin@firma.lokal", "Can not be a .local address. Please use real internet address.")]
        [InlineData("IsEmailNotDotLocal", "admin@firma.de", "")]
        [InlineData("IsNumber", "", Required)]
        [InlineData("IsNumber", "12a", NotANumber)]
        [InlineData("IsNumber", " -5 ", "")]
        [InlineData("IsNumberNotZero", "", Required)]
        [InlineData("IsNumberNotZero", "x", NotANumber)]
        [InlineData("IsNumberNotZero", "0", "Can not be zero")]
        [InlineData("IsNumberNotZero", "3", "")]
        [InlineData("IsNumberMinMax", "", Required)]
        [InlineData("IsNumberMinMax", "x", NotANumber)]
        [InlineData("IsNumberMinMax", "9", "Must be at least 10")]
        [InlineData("IsNumberMinMax", "21", "Can not be larger than 20")]
        [InlineData("IsNumberMinMax", "10", "")]
        [InlineData("IsNumberMinMax", "20", "")]
        [InlineData("IsDomainList", "", Required)]
        [InlineData("IsDomainList", "firma.de,,mail.firma.de", "Must be a domain or a comma-separated list of domains")]
        [InlineData("IsDomainList", "firma.de, mail.firma.de", "")]
        [InlineData("IsExistingFilename", "", Required)]
        [InlineData("IsExistingFilename", "/no/such/file.txt", "File must exist")]
        public void A_bad_field_is_marked_and_its_tab_shown(string check, string text, string message)
        {
            TabPage first, page;
            TabControl tc = TwoTabs(out first, out page);
            TextBox tb = new TextBox();
            tb.Text = text;
            ErrorProvider errors = new ErrorProvider();

            Assert.Equal(message != "", Check(check, tb, errors, tc, page));
            Assert.Equal(message, errors.GetError(tb));
            // A failure must bring the field's page to the front; on success the first page stays
            // selected.
            Assert.Same(message != "" ? page : first, tc.SelectedTab);

            // A fresh ErrorProvider, so the tab-less pass cannot see the message left by the first
            // pass.
            ErrorProvider alone = new ErrorProvider();
            Assert.Equal(message != "", Check(check, tb, alone, null, null));
            Assert.Equal(message, alone.GetError(tb));
        }

        [Fact]
        public void An_existing_file_passes()
        {
            TextBox tb = new TextBox();
            // The file holding the Validation assembly exists during the run, so the check returns
            // false.
            tb.Text = typeof(Validation).Assembly.Location;
            Assert.False(Validation.IsExistingFilename(tb, new ErrorProvider()));
        }

        [Fact]
        public void The_tab_stays_unless_both_tab_control_and_page_are_given()
        {
            TabPage first, page;
            TabControl tc = TwoTabs(out first, out page);
            TextBox tb = new TextBox();
            ErrorProvider errors = new ErrorProvider();

            // Both calls still report the empty field and return true. The selection stays on the
            // first page because each call lacks either the control or the page.
            Assert.True(Validation.NotEmpty(tb, errors, tc, null));
            Assert.True(Validation.NotEmpty(tb, errors, null, page));
            Assert.Same(first, tc.SelectedTab);
            // The error is stored even though no tab switch happens.
            Assert.Equal(Required, errors.GetError(tb));
        }
    }
}
