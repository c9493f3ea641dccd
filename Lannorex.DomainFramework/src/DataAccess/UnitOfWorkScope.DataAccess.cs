using System;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.Common.Exceptions;

namespace Lannorex.DomainFramework.DataAccess
{
	/// <summary>
	/// Scope для работы с UnitOfWork.
	/// </summary>
	/// <typeparam name="TEntity">Тип сущности для UnitOfWork.</typeparam>
	/// <remarks>При создании экземпляра сохраняет ссылку на себя в CurrentHttpContext. 
	/// При вызове Dispose вызывает UnitOfWorkController.CallCloseToUnitOfWork 
	/// и удаляет ссылку из CurrentHttpContext.</remarks>
	public class UnitOfWorkScope<TEntity> : IDisposable where TEntity : class, IEntityObject, new()
	{
		/// <summary>
		/// Computed once per closed generic type, so every scope for the same TEntity builds the
		/// same Items key.
		/// </summary>
		private static readonly string _typeParameter;
		private bool _isDisposed = false;

		private HttpContextBase _currentContext;

		/// <summary>
		/// Текущий HttpContext
		/// </summary>
		public HttpContextBase CurrentHttpContext
		{
			get
			{
				// Without an explicit context this is resolved again on every read. Outside a
				// request it falls back to DummyHttpContext.GetInstance().
				if (_currentContext == null)
					return HttpContext.Current == null ? (HttpContextBase)DummyHttpContext.GetInstance() : new HttpContextWrapper(HttpContext.Current);
				else return _currentContext;
			}
			set { _currentContext = value; }
		}

		/// <summary>
		/// Ключ в HttpContext.Items
		/// </summary>
		protected virtual string FactoryKeyFormat
		{
			get { return "HttpContextUnitOfWorkScope_{0}"; }
		}

		static UnitOfWorkScope()
		{
			var entity = new TEntity();
			_typeParameter = entity.TypeParameter;
		}

		/// <summary>
		/// Конструктор для формирования
		/// </summary>
		public UnitOfWorkScope()
		{
			var contextItemKey = GenerateFactoryKey();

			// Only the first scope per key in a request registers itself. A nested one starts out
			// disposed, so its Dispose neither closes the unit of work nor removes the outer
			// scope's entry.
			var current = CurrentHttpContext.Items[contextItemKey] as UnitOfWorkScope<TEntity>;
			if (current == null)
			{
				var uow = UnitOfWorkController<TEntity>.GetCurrentUnitOfWork(true);

				if (uow == null)
				{
					// Thrown before registering, so Items never holds a scope without a unit of
					// work.
					throw new UnitOfWorkNotDefinedException();
				}

				CurrentHttpContext.Items[contextItemKey] = this;
			}
			else
			{
				_isDisposed = true;
			}
		}

		/// <summary>
		/// Возвращает ключ к объекту в контексте
		/// </summary>
		public virtual string GenerateFactoryKey()
		{
			// Invariant culture keeps the key independent of the thread culture. For example,
			// TypeParameter "Order" gives "HttpContextUnitOfWorkScope_Order".
			return string.Format(CultureInfo.InvariantCulture, FactoryKeyFormat, _typeParameter);
		}

		#region Destruct/Dispose/Close

		/// <summary>
		/// Метод для корректного освобождения ресурсов объекта в случае, если он не был освобожден с помощью Dispose
		/// </summary>
		~UnitOfWorkScope()
		{
			Dispose(false);
		}

		/// <summary>
		/// Метод, реализующий логику освобождения ресурсов объекта
		/// </summary>
		/// <param name="disposing">Was the object disposed manually or by the framework</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				// The unit of work is closed only on an explicit Dispose. The finalizer path only
				// removes the Items entry.
				if (disposing == true)
				{
					UnitOfWorkController<TEntity>.CallCloseToUnitOfWork();
				}

				CurrentHttpContext.Items.Remove(GenerateFactoryKey());
			}

			// Set unconditionally, so later Dispose calls do nothing.
			_isDisposed = true;
		}

		/// <summary>
		/// Метод для корректного освобождения ресурсов объекта
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			// That object is now Disposed therefore there is no need for the
			// GC to Finalized it.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
