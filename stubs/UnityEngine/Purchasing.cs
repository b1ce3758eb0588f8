// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing of the app stores: the store opens with the
// products the game configures, but nothing can be paid here: every purchase fails (PurchasingUnavailable) and
// every restore answers false. It never grants anything.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
	}

	/// <summary>Never raised here: the store always opens.</summary>
	public enum InitializationFailureReason
	{
	}

	public record ProductDefinition(string id);

	/// <summary>What the store tells of a product, in the user's language.</summary>
	public record ProductMetadata(string localizedPriceString, string localizedTitle);

	public record Product(ProductDefinition definition, ProductMetadata metadata);

	public record ProductCollection(Product[] all)
	{
		public Product WithID(string id) => this.all.FirstOrDefault(product => product.definition.id == id);
	}

	public record PurchaseEventArgs(Product purchasedProduct);

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() => instance;
	}

	public class ConfigurationBuilder
	{
		public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			this.products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Opens the store: the listener gets the unpaid store at once.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new UnpaidStore(listener, builder.products);
			listener.OnInitialized(store, store);
		}

		/// <summary>The store of this machine, where nothing can be paid. The store names each product by its id; prices are unknown.</summary>
		sealed class UnpaidStore : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			public UnpaidStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
			{
				this.listener = listener;
				this.products = new ProductCollection(definitions.Select(definition => new Product(definition, new ProductMetadata(string.Empty, definition.id))).ToArray());
			}

			public void InitiatePurchase(string productId) => this.listener.OnPurchaseFailed(this.products.WithID(productId), PurchaseFailureReason.PurchasingUnavailable);

			public void RestoreTransactions(Action<bool> callback) => callback(false);

			public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);
		}
	}
}
