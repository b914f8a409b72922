using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using OfflineAudit.Contracts.ServiceContracts;
using OfflineAudit.Server.WebServices.Helpers;
using OfflineAudit.Server.WebServices.Services;

namespace OfflineAudit.Server.WebServices
{
    /// <summary>
    /// Hosts the four services at BaseAddress (App.config), each at &lt;base&gt;&lt;Service&gt;.svc, until
    /// stopped.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            AuditAttachmentProcessor.Init();
            var baseAddress = new Uri(ConfigurationManager.AppSettings["BaseAddress"]);
            var hosts = new[]
            {
                Open(typeof(AuthenticationService), typeof(IAuthenticationService), baseAddress),
                Open(typeof(AuditService), typeof(IAuditService), baseAddress),
                Open(typeof(AttachmentService), typeof(IAttachmentService), baseAddress),
                Open(typeof(ManagedListService), typeof(IManagedListService), baseAddress)
            };

            // No console read, so the program also runs in the background; Ctrl+C or a kill stops it.
            Console.WriteLine("Running; stop with Ctrl+C.");
            new ManualResetEvent(false).WaitOne();
            GC.KeepAlive(hosts);
        }

        public static ServiceHost Open(Type service, Type contract, Uri baseAddress)
        {
            // Chunks of up to 10 MB travel as Base64 text, so messages may be large.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 64 * 1024 * 1024 };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            var host = new ServiceHost(service);
            // Mono takes only [ServiceBehavior] from the class's attributes; the others (ErrorHandlerBehavior) are added here.
            foreach (var behavior in service.GetCustomAttributes(true).OfType<IServiceBehavior>())
                if (!host.Description.Behaviors.Contains(behavior.GetType()))
                    host.Description.Behaviors.Add(behavior);
            var endpoint = host.AddServiceEndpoint(contract, binding, new Uri(baseAddress, service.Name + ".svc"));
            host.Open();
            Console.WriteLine(endpoint.Address);
            return host;
        }
    }
}
