/*
 * Stand-in for the headset maker's store platform (Oculus.Platform): Core, Entitlements and IAP
 * requests whose replies arrive on a later frame, never inside OnComplete. The entitlement check
 * always refuses; the store answers unpaid: no purchases owned and every checkout fails.
 */
using System.Collections.Generic;
using Oculus.Platform.Models;
using UnityEngine;

namespace Oculus.Platform
{
	public static class Core
	{
		internal static bool initialized;

		/// <summary>
		/// The app id is ignored; the call only sets the flag that IsUserEntitledToApplication
		/// checks before it answers.
		/// </summary>
		public static void Initialize(string appId = null)
		{
			initialized = true;
		}
	}

	public class Request
	{
		private readonly Message reply;

		internal Request(Message reply)
		{
			this.reply = reply;
		}

		// The reply comes on the next frame.
		public Request OnComplete(Message.Callback callback)
		{
			Engine.Later(() => callback(reply));
			return this;
		}
	}

	public static class Entitlements
	{
		public static Request IsUserEntitledToApplication()
		{
			if (!Core.initialized)
				throw new UnityException("Oculus Platform failed to initialize.");
			return new Request(new Message(new Error(1, 403, "User is not entitled to this application.")));
		}
	}

	public static class IAP
	{
		public static Request GetViewerPurchases()
		{
			return new Request(new Message(new PurchaseList()));
		}

		public static Request LaunchCheckoutFlow(string sku)
		{
			return new Request(new Message(new Error(2, 402, "Checkout of " + sku + " failed: payment declined.")));
		}
	}

	public class Message
	{
		public delegate void Callback(Message message);

		private readonly Error error;
		private readonly Purchase purchase;
		private readonly PurchaseList purchaseList;

		public Message(Error error)
		{
			this.error = error;
		}

		public Message(Purchase purchase)
		{
			this.purchase = purchase;
		}

		public Message(PurchaseList purchaseList)
		{
			this.purchaseList = purchaseList;
		}

		public bool IsError
		{
			get { return error != null; }
		}

		public Error GetError()
		{
			return error;
		}

		public Purchase GetPurchase()
		{
			return purchase;
		}

		public PurchaseList GetPurchaseList()
		{
			return purchaseList;
		}
	}
}

namespace Oculus.Platform.Models
{
	public class Error
	{
		public readonly int Code;
		public readonly int HttpCode;
		public readonly string Message;

		public Error(int code, int httpCode, string message)
		{
			Code = code;
			HttpCode = httpCode;
			Message = message;
		}
	}

	public class Purchase
	{
		public readonly string Sku;

		public Purchase(string sku)
		{
			Sku = sku;
		}
	}

	public class PurchaseList : List<Purchase>
	{
	}
}
