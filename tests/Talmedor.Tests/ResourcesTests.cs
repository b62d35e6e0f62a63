using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Talmedor.Tests
{
    /// <summary>
    /// Every screen of a part reads its Properties.Resources. A part whose resource file lacks an
    /// entry, or is embedded under another name than its designer asks for, gives null here; a
    /// text that drops one of its placeholders loses what the screen puts into it.
    /// </summary>
    public class ResourcesTests
    {
        public static TheoryData<Type, string[]> Parts = new TheoryData<Type, string[]>
        {
            { typeof(AppListener.Properties.Resources), new[] { "UploadInstructions" } },
            { typeof(ExportIPodTabDll.Properties.Resources), new string[0] },
            { typeof(ExportHDFormatsTabDll.Properties.Resources), new string[0] },
            { typeof(ExportIPadTabDll.Properties.Resources), new string[0] },
            { typeof(ExportAdvancedFormatsTabDll.Properties.Resources), new string[0] },
            { typeof(ImportBridanexDll.Properties.Resources), new string[0] },
        };

        [Theory]
        [MemberData(nameof(Parts))]
        public void EveryEntryHasTextAndTakesItsArguments(Type resources, string[] formattedEntries)
        {
            foreach (PropertyInfo property in resources.GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)))
            {
                Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
            }

            foreach (MethodInfo method in resources.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.Name.EndsWith("Format") && m.ReturnType == typeof(string)))
            {
                object[] args = method.GetParameters().Select((p, i) => (object)("<arg" + i + ">")).ToArray();
                string text = (string)method.Invoke(null, args);
                foreach (object arg in args)
                {
                    Assert.Contains((string)arg, text);
                }
            }

            foreach (string name in formattedEntries)
            {
                string text = string.Format((string)resources.GetProperty(name).GetValue(null), "<arg0>");
                Assert.Contains("<arg0>", text);
            }
        }
    }
}
