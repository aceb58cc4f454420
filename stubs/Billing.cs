// Stand-in for the Google Play billing plug-in (UnionAssets.FLE): the store connects, but a purchase
// answers unpaid (failed) and no product is owned. Only a test's own call (AnswerPaid) makes the
// next purchase answer paid, with the order id that the test gives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public string name;
		public object data;
		public CEvent(string name, object data) { this.name = name; this.data = data; }
	}

	public class GooglePurchaseTemplate
	{
		public string SKU;
		public string orderId = "";
	}

	public class GoogleProductTemplate
	{
		public string SKU;
		public string title;
	}

	public class BillingResult
	{
		public bool isSuccess;
		public string message;
		public GooglePurchaseTemplate purchase;
		public BillingResult(bool isSuccess, string message, GooglePurchaseTemplate purchase = null)
		{ this.isSuccess = isSuccess; this.message = message; this.purchase = purchase; }
	}

	public class AndroidInventory
	{
		public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
		public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
		public bool IsProductPurchased(string sku) { return purchases.Any(p => p.SKU == sku); }
	}

	public class SA_Singleton<T> where T : new()
	{
		static T current;
		public static T instance { get { if (current == null) current = new T(); return current; } }
	}

	public class AndroidInAppPurchaseManager
	{
		readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();
		readonly List<string> skus = new List<string>();
		public AndroidInventory inventory = new AndroidInventory();
		string paidOrderId;

		/// <summary>For a test only: the next purchase answers paid with this order id.</summary>
		public void AnswerPaid(string orderId) { paidOrderId = orderId; }

		public void addProduct(string sku) { if (!skus.Contains(sku)) skus.Add(sku); }
		public void addEventListener(string name, Action<CEvent> listener)
		{
			if (!listeners.ContainsKey(name)) listeners[name] = new List<Action<CEvent>>();
			listeners[name].Add(listener);
		}
		public void removeEventListener(string name, Action<CEvent> listener)
		{
			if (listeners.TryGetValue(name, out var list)) list.Remove(listener);
		}
		void dispatch(string name, BillingResult result)
		{
			if (listeners.TryGetValue(name, out var list))
				foreach (var l in list.ToArray()) l(new CEvent(name, result));
		}

		/// <summary>
		/// The listeners run inside this call, with success, at once; the plug-in connects to
		/// Google Play and answers later, and that answer may be a failure.
		/// </summary>
		public void loadStore() { dispatch("on_billing_setup_finished", new BillingResult(true, "connected")); }
		public void retrieveProducDetails()
		{
			// Each product gets its SKU as its title and nothing more; Google Play would supply
			// the real title, price and description.
			inventory.products = skus.Select(s => new GoogleProductTemplate { SKU = s, title = s }).ToList();
			dispatch("on_retrieve_produc_finished", new BillingResult(true, "products"));
		}

		public void purchase(string sku)
		{
			if (paidOrderId == null)
			{
				Debug.Log("Purchase " + sku + ": not paid");
				dispatch("on_product_purchased", new BillingResult(false, "not paid", new GooglePurchaseTemplate { SKU = sku }));
				return;
			}
			var p = new GooglePurchaseTemplate { SKU = sku, orderId = paidOrderId };
			paidOrderId = null;
			inventory.purchases.Add(p);
			dispatch("on_product_purchased", new BillingResult(true, "paid", p));
		}

		public void consume(string sku)
		{
			var p = inventory.purchases.FirstOrDefault(x => x.SKU == sku);
			if (p == null) { dispatch("on_product_consumed", new BillingResult(false, "not owned")); return; }
			inventory.purchases.Remove(p);
			dispatch("on_product_consumed", new BillingResult(true, "consumed", p));
		}
	}
}
