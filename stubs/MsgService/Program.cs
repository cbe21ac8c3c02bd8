// Stand-in for the clinic's MsgService server: a console host at the address of its App.config.
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.Threading;

namespace MsgServiceStub
{
    internal static class Program
    {
        private static void Main()
        {
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DataFile"]);
            using (var host = new ServiceHost(new MsgServiceHost(dataFile)))
            {
                host.Open();
                foreach (var endpoint in host.Description.Endpoints)
                    Console.WriteLine("MsgService: {0}", endpoint.Address);

                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
