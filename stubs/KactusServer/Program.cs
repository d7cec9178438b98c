// Stand-in for the Kactus application server, the WCF service behind ServiceReference.IKSlPruebWCF:
// the real one is a whole ERP back end. This one works out each answer from what the client sent and
// keeps what it is given in memory, one instance a session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSlPruebBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusService : IKSlPruebWCF
    {
        public static readonly List<string> Salidas = new List<string>();
        private readonly Dictionary<string, object> packets = new Dictionary<string, object>();
        private bool logged;
        private object empresa;

        private void CheckLogin()
        {
            if (!this.logged)
            {
                throw new FaultException("La sesion no ha iniciado: ingrese con ProgramLogin");
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.CheckLogin();
            this.packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.CheckLogin();
            object packet;
            RecsOut = this.packets.TryGetValue(ProviderName, out packet) ? 1 : 0;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.CheckLogin();
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            this.CheckLogin();
            return string.Join(",", this.packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.CheckLogin();
            return ProviderName + ":params";
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.CheckLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.CheckLogin();
            Params = ProviderName + ":" + CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = Convert.ToString(pDataIN[0]);
            this.logged = user != "" && Convert.ToString(pDataIN[1]) != "";
            pDataOUT = this.logged ? new object[] { user } : new object[0];
            pStError = this.logged ? "" : "Usuario o clave no validos";
            return this.logged ? 0 : 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.CheckLogin();
            lock (Salidas)
            {
                Salidas.Add(pStCodProg);
            }
            Console.WriteLine("Salida del programa " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = pArrPrograma.Select(p => (object)(@"C:\Kactus\" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.CheckLogin();
            this.empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.CheckLogin();
            string sentence = Convert.ToString(pDataIN[0]);
            pDataOUT = sentence == "" ? new object[0] : new object[] { this.empresa, sentence };
            pStError = sentence == "" ? "La sentencia SQL esta vacia" : "";
            return sentence == "" ? 1 : 0;
        }
    }

    public class Program
    {
        public static ServiceHost Open(string address, string service)
        {
            ServiceHost host = new ServiceHost(typeof(KactusService));
            host.AddServiceEndpoint(typeof(IKSlPruebWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + address + "/" + service);
            host.Open();
            return host;
        }

        // Arguments: host:port and the service's name, as the client gives them to Set_Appserver.
        public static void Main(string[] args)
        {
            ServiceHost host = Open(args[0], args[1]);
            Console.WriteLine("Kactus stand-in at net.tcp://" + args[0] + "/" + args[1] + "; Enter stops it");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            host.Close();
        }
    }
}
