using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Seldenix.Example
{
    /// <summary>
    /// Reads a message's header text from the file named first and prints what Email_Utilities
    /// finds in it; a second argument is checked as a settings form checks an administrator's address.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // Folded header lines are joined, so that each header stands on one line.
            string header = Regex.Replace(File.ReadAllText(args[0]), @"\r?\n[ \t]+", " ");
            string[] lines = header.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            ArrayList addresses = Email_Utilities.Make_Emails_Unique_in_a_list(Email_Utilities.Parse_Mailaddresses(header));
            string from = Array.Find(lines, line => line.StartsWith("From:", StringComparison.OrdinalIgnoreCase)) ?? header;
            string recipients = "";
            foreach (string line in lines)
            {
                if (line.StartsWith("Received:", StringComparison.OrdinalIgnoreCase))
                {
                    recipients += Email_Utilities.parse_received_for(line);
                }
            }

            Console.WriteLine("Addresses:    " + Email_Utilities.ExtractMultipleAddressesfromList(addresses).Trim());
            Console.WriteLine("Display name: " + Email_Utilities.ExtractDisplaynamefromEmailString(from));
            Console.WriteLine("Domain:       " + (addresses.Count > 0 ? Email_Utilities.ExtractDomain((string)addresses[0]) : ""));
            Console.WriteLine("Received for: " + Regex.Replace(recipients.Trim(), " +", " "));
            Console.WriteLine("IPs:          " + Email_Utilities.ExtractMultipleAddressesfromList(Email_Utilities.Parse_IPs(header)).Trim());

            if (args.Length > 1)
            {
                TextBox admin = new TextBox();
                admin.Text = args[1];
                ErrorProvider errors = new ErrorProvider();
                Console.WriteLine("Admin address: " + (Validation.IsEmailNotDotLocal(admin, errors) ? errors.GetError(admin) : "fine"));
            }
        }
    }
}
