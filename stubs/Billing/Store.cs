// Stand-in for the app store's billing service: every purchase answers unpaid and a restore finds nothing.
// Only a test's own call changes that (AnswerPaid, Own); no key, receipt or setting of the game can.
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public static class Store
	{
		/// <summary>Product ids asked for by Purchase, oldest first (for tests).</summary>
		public static readonly List<string> Requests = new List<string>();

		private static readonly HashSet<string> _paid = new HashSet<string>();
		private static readonly List<string> _owned = new List<string>();

		static Store()
		{
			EngineHost.OnReset += () =>
			{
				Requests.Clear();
				_paid.Clear();
				_owned.Clear();
			};
		}

		/// <summary>Asks the store to buy the product: true if paid (the product is then owned), false if not.</summary>
		public static bool Purchase(string productId)
		{
			Requests.Add(productId);
			if (!_paid.Contains(productId))
				return false;
			Own(productId);
			return true;
		}

		/// <summary>The ids of the products owned: none unless a test made them so.</summary>
		public static string[] Restore()
		{
			return _owned.ToArray();
		}

		/// <summary>Test only: purchases of this product answer paid from now on.</summary>
		public static void AnswerPaid(string productId)
		{
			_paid.Add(productId);
		}

		/// <summary>Test only (the game buys through Purchase): the product counts as owned, so Restore returns it.</summary>
		public static void Own(string productId)
		{
			if (!_owned.Contains(productId))
				_owned.Add(productId);
		}
	}
}
