using System.Collections.Generic;
using System.Linq;

namespace Quanedex.Common
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Teilt eine Folge in aufeinanderfolgende Teile zu höchstens <paramref name="size"/> Elementen.
        /// </summary>
        public static IEnumerable<IReadOnlyList<T>> Partition<T>(this IEnumerable<T> source, int size)
        {
            var part = new List<T>();
            foreach (var item in source)
            {
                part.Add(item);
                if (part.Count == size)
                {
                    yield return part;
                    part = new List<T>();
                }
            }

            if (part.Any())
            {
                yield return part;
            }
        }
    }
}
