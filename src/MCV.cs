using System.Collections.Generic;
using System.IO;

namespace CALLEMEX
{
    // An FCA input file: its name and its lines of text.
    public sealed class MCV
    {
        public MCV(string fileName)
        {
            FileName = fileName;
            Lines = File.ReadAllLines(fileName);
        }

        public string FileName { get; }

        public IReadOnlyList<string> Lines { get; }
    }
}
