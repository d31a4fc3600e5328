// Stand-in for BeanIO: a field or segment of a record mapping, read from and written to one line.
using System.Text;

namespace BeanIO
{
    internal abstract class MappingNode
    {
        public string Name { get; set; }

        // Reads the node from the line at the cursor (or its position from segmentStart) into target and moves the cursor on.
        public abstract void Read(string line, int segmentStart, ref int cursor, object target);

        // Appends the node, taken from source (null writes blanks and literals), to the line.
        public abstract void Write(StringBuilder line, int segmentStart, object source);
    }
}
