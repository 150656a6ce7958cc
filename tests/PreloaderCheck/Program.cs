/*
 * Loads the SolvirixPreloader resource class by name, throwing if it cannot be found, and prints
 * the name and pixel size of each static non-public Bitmap property, one per line, as Name
 * WidthxHeight; reading each property loads its bitmap, so a broken resource throws.
 */
using System;
using System.Drawing;
using System.Reflection;

static class Program
{
    static void Main()
    {
        Type resources = Type.GetType("SolvirixPreloader.Properties.Resources, SolvirixPreloader", true);
        foreach (PropertyInfo property in resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (property.PropertyType != typeof(Bitmap))
                continue;
            Bitmap bitmap = (Bitmap)property.GetValue(null, null);
            Console.WriteLine(property.Name + " " + bitmap.Width + "x" + bitmap.Height);
        }
    }
}
