using Allabex.WCF.Services;
using System;

namespace Allabex.WCF.ServiceManager
{
	/// <summary>
	/// Сущность, представляющая домен приложения.
	/// </summary>
	public class ServiceDomain
	{
	/// <summary>
	/// Сервис.
	/// </summary>
	private BaseServiceServer _service;
	/// <summary>
	/// Домен приложения.
	/// </summary>
	private AppDomain _domain;
	/// <summary>
	/// Автоматически загружать сервис при запуске?
	/// </summary>
	private bool _autoStart = false;

		/// <summary>
		/// Конструктор.
		/// </summary>
		public ServiceDomain(BaseServiceServer service, AppDomain domain)
		{
			// Only the service is required; a null domain is accepted and simply skipped by
			// Unload.
			if (service == null)
				throw new ArgumentNullException("service", "Параметр не может иметь пустое значение.");

			Service = service;
			Domain = domain;
		}

		/// <summary>
		/// Сервис.
		/// </summary>
		public BaseServiceServer Service
		{
			get { return _service; }
			private set { _service = value; }
		}

		/// <summary>
		/// Домен приложения.
		/// </summary>
		public AppDomain Domain
		{
			get { return _domain; }
			private set { _domain = value; }
		}

		/// <summary>
		/// Наименование сервиса.
		/// </summary>
		public string Name
		{
			get
			{
				// The service may live in another domain, so any call can throw once that domain
				// is gone; the list still gets an empty name instead of failing.
				try
				{
					return Service.Name;
				}
				catch (Exception)
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Наименование сервиса.
		/// </summary>
		public string DisplayName
		{
			get
			{
				try
				{
					return Service.DisplayName;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Путь к сервису.
		/// </summary>
		public string Address
		{
			get
			{
				try
				{
					return Service.Address;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Состояние домена.
		/// </summary>
		public ServiceState? State
		{
			// Null means the state could not be read, for example after the domain has been
			// unloaded.
			get
			{
				try
				{
					return Service.State;
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Визуальное представление?
		/// </summary>
		public bool IsVisual
		{
			get
			{
				try
				{
				   return Service.IsVisual;
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Работает?
		/// </summary>
		public bool IsStarted
		{
			get
			{
				try
				{
				   // A state that cannot be read counts as not started.
				   return Service.State == ServiceState.Started;
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Автоматически загружать сервис при старте?
		/// </summary>
		public bool IsAutoStart
		{
			get { return _autoStart; }
			set { _autoStart = value; }
		}

		/// <summary>
		/// Запустить домен.
		/// </summary>
		public void Start()
		{
            // A null State also differs from Started, so Start still calls through to the service.
            if (State != ServiceState.Started)
                Service.Start();
		}

		/// <summary>
		/// Остановить домен.
		/// </summary>
		public void Stop()
		{
			if (State != ServiceState.Stopped)
				Service.Stop();
		}

		/// <summary>
		/// Выгрузить домен.
		/// </summary>
		public void Unload()
		{
			// The service is stopped before its domain is unloaded; when Domain is null it is only
			// stopped.
			Stop();
			if (Domain != null)
				AppDomain.Unload(Domain);
		}
	}
}
