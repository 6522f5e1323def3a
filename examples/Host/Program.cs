// Stand-in for the toolbox program that loads the plug-in (not in this repository): it lists the
// plug-in as the host does, then calls main with the account's cookie string, the first argument.
using System;
using BoxAddons;

class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        addonsClass addon = new addonsClass();
        Console.WriteLine(addon.name());
        Console.WriteLine(addon.info());
        Console.WriteLine(addon.permissions());
        Console.WriteLine(addon.logo().Size);
        addon.main(args[0]);
    }
}
