// Replacement for the SimpleFileBrowser library: the load dialog works on the console. It lists the
// folder's files that pass the filters and reads the choice, a listed number or a path, from
// standard input.
using System;
using System.IO;
using System.Linq;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public delegate void OnSuccess(string[] paths);
        public delegate void OnCancel();

        public enum PickMode
        {
            Files
        }

        public class Filter
        {
            internal readonly string[] extensions;

            public Filter(string name, params string[] extensions)
            {
                this.extensions = extensions;
            }
        }

        private static Filter[] filters = { };

        // Every listed filter can be chosen in the dialog, so a file passes when any of them takes it.
        public static void SetFilters(bool showAllFilesFilter, params Filter[] newFilters)
        {
            filters = newFilters;
        }

        // Only which filter shows first; the console dialog lists them all at once.
        public static void SetDefaultFilter(string defaultFilter)
        {
        }

        public static void ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, PickMode pickMode, bool allowMultiSelection, string initialPath, string initialFilename, string title, string loadButtonText)
        {
            string folder = initialPath ?? Directory.GetCurrentDirectory();
            string[] files = Directory.GetFiles(folder).Where(Passes).OrderBy(f => f).ToArray();
            Console.WriteLine(title);
            for (int i = 0; i < files.Length; i++)
                Console.WriteLine((i + 1) + ". " + Path.GetFileName(files[i]));

            while (true)
            {
                Console.WriteLine(loadButtonText + " (a number or a path; empty to cancel):");
                string answer = Console.ReadLine()?.Trim();
                if (string.IsNullOrEmpty(answer))
                {
                    onCancel();
                    return;
                }
                string path = int.TryParse(answer, out int number) && number >= 1 && number <= files.Length
                    ? files[number - 1]
                    : Path.Combine(folder, answer);
                if (File.Exists(path) && Passes(path))
                {
                    onSuccess(new[] { path });
                    return;
                }
                Console.WriteLine("No such file, or not of the listed kinds: " + answer);
            }
        }

        private static bool Passes(string path)
        {
            string extension = Path.GetExtension(path);
            return filters.Any(f => f.extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
