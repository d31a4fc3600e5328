using System.Security.Permissions;

#if LINQ
#endif

#if TEST
using NDesk.Options;
#endif

#if NDESK_OPTIONS
namespace NDesk.Options
#else
namespace Mono.Options
#endif
{
	public delegate void OptionAction<TKey, TValue> (TKey key, TValue value);


	public enum OptionValueType
	{
		None, 
		Optional,
		Required,
	}
}
