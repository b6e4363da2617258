using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DeviceBanking.DTO;
using Android.Graphics;

namespace DataAccess
{
	/// <summary>
	/// This class is used for mapping cycles with their keys for the pdf statements downloaded from the server.
	/// Client Developers are expected to extend this class and provide the version for the intended platoform they
	/// are supporting.  ex CycleListItem.cs would be extended in platform to provide the object would be CycleListItem.cs
	/// </summary>
	public class AvailHstCycleItem
	{
		/// <summary>
		/// Implicit Operator declaration
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public static implicit operator AvailHstCycleItem(AccountHistCycle cycle)
		{
			// Lets an AccountHistCycle be assigned directly where a cycle item is expected; Key
			// and Title are the only fields copied.
			return new AvailHstCycleItem(cycle);
		}
		/// <summary>
		/// Constructor that accepts a model as its argument.
		/// </summary>
		/// <param name="model"></param>
		public AvailHstCycleItem(AccountHistCycle cycle)
		{
			this.Key = cycle.Key;
			this.Title = cycle.Title;
		}
		/// <summary>
		/// A numeric key that identifies the cycle
		/// </summary>
		public int Key { get; set; }
		/// <summary>
		/// A display String that can be used to show the user which statement cycle they selected
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// Override for output formatting
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Returns the title so list controls show the cycle name; a null Title yields null.
			return this.Title;
		}

	}
}
