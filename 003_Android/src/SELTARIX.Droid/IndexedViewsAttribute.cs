/*
 * Gives a class an ID name prefix used when its views are wired.
 */
using System;

namespace SELTARIX.Droid
{
	public class IndexedViewsAttribute : Attribute
	{
		public IndexedViewsAttribute(string prefix)
		{
		}
	}
}
