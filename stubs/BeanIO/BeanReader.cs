// Stand-in for BeanIO (BeanReader): reads the records of a stream line by line as objects of the records' classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BeanIO
{
    public class BeanReader : IDisposable
    {
        private readonly List<SegmentMapping> _records;
        private readonly TextReader _reader;
        private int _lineNumber;

        internal BeanReader(List<SegmentMapping> records, TextReader reader)
        {
            _records = records;
            _reader = reader;
        }

        // The name of the record read last; null once the stream has ended.
        public string RecordName { get; private set; }

        // Reads the next record; null at the end of the stream. Empty lines are skipped.
        public object Read()
        {
            string line;
            do
            {
                line = _reader.ReadLine();
                _lineNumber++;
            }
            while (line != null && line.Length == 0);

            if (line == null)
            {
                RecordName = null;
                return null;
            }

            var record = _records.FirstOrDefault(x => x.Matches(line, 0))
                ?? throw new InvalidDataException("Line " + _lineNumber + " matches no record of the stream.");
            if (line.Length < record.FixedLength)
                throw new InvalidDataException("Line " + _lineNumber + " is shorter than the " + record.FixedLength + " characters of the record " + record.Name + ".");
            RecordName = record.Name;
            var cursor = 0;
            return record.ReadObject(line, ref cursor);
        }

        public void Close()
        {
            _reader.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
