// Stand-in for the application server, an outside host program that can't be had here. It hosts
// the contract ServiceReference.IKAcMcofuWCF on this machine over net.tcp, one service instance a
// session, and answers each call from what it is sent; what it stores lives as long as the process.
// Arguments: port (9010), service name (KAcMcofu), programs folder (programas).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using KAcMcofuBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Open(int port, string name, string programs)
        {
            AppService.Programs = programs;
            var host = new ServiceHost(typeof(AppService));
            host.AddServiceEndpoint(typeof(IKAcMcofuWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/" + name);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9010;
            string name = args.Length > 1 ? args[1] : "KAcMcofu";
            var host = Open(port, name, args.Length > 2 ? args[2] : "programas");
            Console.WriteLine("Listening on net.tcp://localhost:" + port + "/" + name);
            Console.In.ReadToEnd();
            host.Close();
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppService : IKAcMcofuWCF
    {
        public static string Programs;
        static readonly Dictionary<string, List<string>> Providers = new Dictionary<string, List<string>>();
        string user, company;

        void LoggedIn()
        {
            if (user == null) throw new FaultException("Session has not logged in");
        }

        static List<string> Records(string provider)
        {
            lock (Providers)
            {
                List<string> records;
                if (!Providers.TryGetValue(provider, out records)) Providers[provider] = records = new List<string>();
                return records;
            }
        }

        static string Text(IEnumerable<string> records)
        {
            return string.Join("\n", records);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario o clave no valido";
                return 1;
            }
            user = (string)pDataIN[0];
            pDataOUT = new object[] { user };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            company = Convert.ToString(pDataIN[0]);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            LoggedIn();
            var records = Records(ProviderName);
            lock (records) records.AddRange(((string)Delta).Split('\n').Where(line => line != ""));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            LoggedIn();
            var records = Records(ProviderName);
            lock (records)
            {
                if (records.Count == 0) throw new FaultException("Provider " + ProviderName + " holds no records");
                var found = records.Where(r => r.Contains(CommandText)).Take(Count == -1 ? int.MaxValue : Count).ToList();
                RecsOut = found.Count;
                return Text(found);
            }
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            lock (Providers) return Text(Providers.Where(p => p.Value.Count > 0).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            LoggedIn();
            return Records(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            LoggedIn();
            var records = Records(ProviderName);
            lock (records) return records.FirstOrDefault(r => r.StartsWith(Convert.ToString(Row)));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            LoggedIn();
            var records = Records(ProviderName);
            lock (records) Params = records.RemoveAll(r => r.Contains(CommandText));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            LoggedIn();
            var records = Records(ProviderName);
            lock (records) return Text(records.Where(r => Data.Any(d => r.StartsWith(Convert.ToString(d)))));
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pDataIN.Select(item => (object)(company + Convert.ToString(item))).ToArray();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            Console.WriteLine("Salida de " + user + ": " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pArrPrograma.Select(code => (object)(Path.Combine(Programs, code + ".exe") + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            LoggedIn();
            Console.WriteLine("RMT: " + string.Join(" ", pDataIN));
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            pDataOUT = null;
            pStError = "";
            string statement = Convert.ToString(pDataIN[0]);
            if (statement == "")
            {
                pStError = "Sentencia vacia";
                return 1;
            }
            Console.WriteLine("SQL: " + statement + " [" + string.Join(", ", pDataIN.Skip(1)) + "]");
            pDataOUT = new object[] { statement, pDataIN.Length - 1 };
            return 0;
        }
    }
}
