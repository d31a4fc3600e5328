// Stand-in for BeanIO (BeanWriter): writes objects as the records of a stream, one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BeanIO
{
    public class BeanWriter : IDisposable
    {
        private readonly List<SegmentMapping> _records;
        private readonly TextWriter _writer;

        internal BeanWriter(List<SegmentMapping> records, TextWriter writer)
        {
            _records = records;
            _writer = writer;
        }

        // Writes the bean with the record whose class is the bean's type.
        public void Write(object bean)
        {
            var record = _records.FirstOrDefault(x => x.Type == bean.GetType())
                ?? throw new ArgumentException("The stream has no record of the class " + bean.GetType().FullName + ".", nameof(bean));
            var line = new StringBuilder();
            record.WriteObject(line, bean);
            // Message files end their records with CR/LF on every system.
            _writer.Write(line.Append("\r\n").ToString());
        }

        public void Close()
        {
            _writer.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
