/*
 * Marks a view member that AutoWireViews must leave unassigned.
 */
using System;

namespace SELTARIX.Droid
{
	public class IgnoreAttribute : Attribute
	{
		public IgnoreAttribute()
		{
		}
	}
}
