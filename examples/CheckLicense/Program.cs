using System;
using AllaNor;

namespace CheckLicense
{
    // A host program's part: check the licence of the product named on the command line and print what the call filled.
    // Usage: CheckLicense.exe PRODUCTCODE [force] [version]
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: CheckLicense PRODUCTCODE [force] [version]");
                return 2;
            }
            bool forceUpdate = args.Length > 1 && args[1] == "force";
            PRIBEVIO license = new PRIBEVIO();
            bool licensed = args.Length > 2 ? license.CheckLicense(args[0], forceUpdate, args[2]) : license.CheckLicense(args[0], forceUpdate);
            Console.WriteLine(licensed ? "Product " + args[0] + " is licensed." : "Product " + args[0] + " is not licensed.");
            Console.WriteLine("IsLicensed: " + license.IsLicensed);
            Console.WriteLine("ClientID: " + license.ClientID);
            Console.WriteLine("ResponseMessage: " + license.ResponseMessage);
            Console.WriteLine("ExpirationDate: " + license.ExpirationDate);
            Console.WriteLine("aInt: " + license.aInt);
            return licensed ? 0 : 1;
        }
    }
}
