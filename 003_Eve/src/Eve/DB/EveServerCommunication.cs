/*
 * Orders and compares EveServerCommunication objects by Id alone, with null sorting before any
 * instance and two nulls equal; Equals and GetHashCode follow the same rule.
 */
using System.Collections.Generic;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Eve.DB
{
	public class EveServerCommunicationComparer<T> : IComparer<T>, IEqualityComparer<T> where T : EveServerCommunication
	{
		public static EveServerCommunicationComparer<T> Default { get; } = new EveServerCommunicationComparer<T>();

		public int Compare(T x, T y)
		{
			if (ReferenceEquals(x, y))
			{
				return 0;
			}

			if (x == null)
			{
				return -1;
			}

			if (y == null)
			{
				return 1;
			}

			// Two different instances with the same Id compare as equal.
			return x.Id.CompareTo(y.Id);
		}

		public bool Equals(T x, T y)
		{
			return Compare(x, y) == 0;
		}

		public int GetHashCode(T obj)
		{
			if (obj == null)
			{
				return 0;
			}

			return obj.Id.GetHashCode();
		}
	}
}
