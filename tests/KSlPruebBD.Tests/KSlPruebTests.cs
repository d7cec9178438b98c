using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using KactusServer;
using Xunit;

namespace KSlPruebBD.Tests
{
    // Each test opens the stand-in server on its own port and uses KSlPrueb as the Delphi host does.
    public class KSlPruebTests : IDisposable
    {
        private const string Service = "KSlPruebWCF";
        /// <summary>
        /// Shared by every instance; Interlocked.Increment gives each test its own port even when
        /// tests run in parallel, so the first one listens on 18501, the next on 18502.
        /// </summary>
        private static int lastPort = 18500;
        private readonly string address = "localhost:" + Interlocked.Increment(ref lastPort);
        private readonly KSlPrueb kactus = new KSlPrueb();
        /// <summary>
        /// Not readonly because DropSessions replaces it with a new host at the same address.
        /// </summary>
        private ServiceHost host;
        private object dataOut;
        private string error;

        /// <summary>
        /// The host has to be listening before Set_Appserver connects, so each test starts
        /// connected but not logged in.
        /// </summary>
        public KSlPruebTests()
        {
            this.host = Program.Open(this.address, Service);
            this.kactus.Set_Appserver(this.address, Service);
        }

        /// <summary>
        /// Only the host is aborted; kactus is left as the test finished with it.
        /// </summary>
        public void Dispose()
        {
            this.host.Abort();
        }

        /// <summary>
        /// Both properties return the same KSlPrueb object, seen through one of its two interfaces.
        /// </summary>
        private IKSlPrueb KslPrueb { get { return this.kactus; } }

        private Midas.IAppServer AppServer { get { return this.kactus; } }

        private int Login(string password)
        {
            return this.KslPrueb.ProgramLogin(new object[] { "admin", password }, out this.dataOut, out this.error);
        }

        [Fact]
        public void SetAppserverConnectsAndBuscarFechaServidorAnswersTheServerClock()
        {
            // Server and test share the machine clock, so a one-second margin on each side is
            // enough.
            DateTime before = DateTime.Now.AddSeconds(-1);
            DateTime date = this.KslPrueb.BuscarFechaServidor();
            Assert.InRange(date, before, DateTime.Now.AddSeconds(1));
        }

        [Fact]
        public void ProgramLoginAnswersZeroWithTheUserOrOneWithTheServerMessage()
        {
            Assert.Equal(1, this.Login(""));
            Assert.Equal("Usuario o clave no validos", this.error);
            Assert.Equal(0, this.Login("clave"));
            Assert.Equal(new object[] { "admin" }, this.dataOut);
            // A login that the server never answers is a failed login.
            this.DropSessions();
            Assert.Equal(1, this.Login("clave"));
        }

        [Fact]
        public void ApplyUpdatesKeepsThePacketAndItsNullAnswerArrivesAsDBNull()
        {
            this.Login("clave");
            int errors;
            object ownerData = null;
            Assert.Same(DBNull.Value, this.AppServer.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2 }, -1, out errors, ref ownerData));
            Assert.Equal(0, errors);
            int records;
            object parameters = DBNull.Value;
            // A null CommandText is accepted; the stored delta comes back byte for byte as the
            // packet.
            Assert.Equal(new byte[] { 1, 2 }, this.AppServer.AS_GetRecords("dspEmpleados", -1, out records, 0, null, ref parameters, ref ownerData));

            // Mono reports the dropped session as a timeout, after which the server may have applied a delta:
            // it is not sent again on the new session.
            this.DropSessions();
            COMException exception = Assert.Throws<COMException>(() => this.AppServer.AS_ApplyUpdates("dspNomina", new byte[] { 3 }, -1, out errors, ref ownerData));
            Assert.StartsWith("System.TimeoutException", exception.Message);
            // The empty list shows the call reached a new, logged-in session that holds none of
            // the dropped session's packets.
            Assert.Equal("", this.AppServer.AS_GetProviderNames());
        }

        [Fact]
        public void GetRecordsTakesDBNullSingleOrArrayParamsAndLeavesThemEmpty()
        {
            this.Login("clave");
            int errors;
            int records;
            object ownerData = null;
            this.AppServer.AS_ApplyUpdates("dspNomina", new byte[] { 7 }, -1, out errors, ref ownerData);
            // DBNull, a single value and an array are the three shapes a Delphi host may pass as
            // Params; each must reach the server and come back replaced by an empty string.
            foreach (object value in new object[] { DBNull.Value, 5, new object[] { "a", 1 } })
            {
                object parameters = value;
                Assert.Equal(new byte[] { 7 }, this.AppServer.AS_GetRecords("dspNomina", -1, out records, 0, "", ref parameters, ref ownerData));
                Assert.Equal(1, records);
                Assert.Equal("", parameters);
            }
            Assert.Equal("dspNomina:params", this.AppServer.AS_GetParams("dspNomina", ref ownerData));
            Assert.Equal("fila", this.AppServer.AS_RowRequest("dspNomina", "fila", 1, ref ownerData));
        }

        [Fact]
        public void GetProviderNamesListsTheProvidersHoldingAPacket()
        {
            this.Login("clave");
            int errors;
            object ownerData = null;
            this.AppServer.AS_ApplyUpdates("dspA", new byte[] { 1 }, -1, out errors, ref ownerData);
            this.AppServer.AS_ApplyUpdates("dspB", new byte[] { 2 }, -1, out errors, ref ownerData);
            // The names come comma-joined, one per provider that received a delta in this session.
            Assert.Equal("dspA,dspB", this.AppServer.AS_GetProviderNames());
        }

        [Fact]
        public void DataRequestTakesDBNullDataAndExecuteAnswersInParams()
        {
            this.Login("clave");
            // DBNull Data reaches the server as an empty array, so nothing follows the colon.
            Assert.Equal("dspA:", this.AppServer.AS_DataRequest("dspA", DBNull.Value));
            Assert.Equal("dspA:x,1", this.AppServer.AS_DataRequest("dspA", new object[] { "x", 1 }));
            object parameters = null;
            object ownerData = null;
            this.AppServer.AS_Execute("dspA", "BORRAR", ref parameters, ref ownerData);
            // AS_Execute has no return value, so its answer comes back through the ref Params.
            Assert.Equal("dspA:BORRAR", parameters);
        }

        [Fact]
        public void GenericAnswersItsInputAndTakesDBNull()
        {
            this.Login("clave");
            Assert.Equal(0, this.KslPrueb.Generic(new object[] { "NOMINA", 3 }, out this.dataOut));
            Assert.Equal(new object[] { "NOMINA", 3 }, this.dataOut);
            // Unlike AS_DataRequest, a DBNull input here arrives as one empty string, so the echo
            // is { "" } rather than an empty array.
            this.KslPrueb.Generic(DBNull.Value, out this.dataOut);
            Assert.Equal(new object[] { "" }, this.dataOut);
        }

        [Fact]
        public void ActualizarSalidasRecordsTheProgramOnTheServer()
        {
            this.Login("clave");
            // Salidas is static and shared by every host in the process, so the address makes the
            // name unique to this test, and the lock keeps other tests from adding to it during
            // the check.
            string program = "PRG" + this.address;
            this.KslPrueb.ActualizarSalidas(program);
            lock (KactusService.Salidas)
            {
                Assert.Contains(program, KactusService.Salidas);
            }
        }

        [Fact]
        public void BuscarPathProgramaArregloAnswersAPathPerProgram()
        {
            this.Login("clave");
            this.KslPrueb.BuscarPathProgramaArreglo(new object[] { "NMNOMINA", "SLSELECC" }, "", "U", "admin", out this.dataOut);
            Assert.Equal(new object[] { @"C:\Kactus\NMNOMINA.exe", @"C:\Kactus\SLSELECC.exe" }, this.dataOut);
        }

        [Fact]
        public void GenerarRMTAnswersHowManyItemsItGot()
        {
            this.Login("clave");
            Assert.Equal(3, this.KslPrueb.GenerarRMT(new object[] { "R1", "R2", "R3" }));
        }

        [Fact]
        public void EjecutarSQLRunsForTheAssignedCompanyAndRefusesAnEmptySentence()
        {
            this.Login("clave");
            this.KslPrueb.AsignaEmpresa(new object[] { "EMPRESA01" });
            Assert.Equal(0, this.KslPrueb.EjecutarSQL(new object[] { "SELECT 1" }, out this.dataOut, out this.error));
            Assert.Equal(new object[] { "EMPRESA01", "SELECT 1" }, this.dataOut);
            Assert.Equal(1, this.KslPrueb.EjecutarSQL(new object[] { "" }, out this.dataOut, out this.error));
            Assert.Equal("La sentencia SQL esta vacia", this.error);
        }

        [Fact]
        public void AServerFaultReachesTheCallerAsACOMExceptionWithItsMessage()
        {
            // No login was made, so the server's CheckLogin fault arrives as a COMException whose
            // message is the fault's text.
            COMException exception = Assert.Throws<COMException>(() => this.KslPrueb.GenerarRMT(new object[0]));
            Assert.Equal("La sesion no ha iniciado: ingrese con ProgramLogin", exception.Message);
        }

        /// <summary>
        /// Aborting the host ends every session. The new host starts with empty per-session state,
        /// while kactus still holds a channel to the old session.
        /// </summary>
        private void DropSessions()
        {
            this.host.Abort();
            this.host = Program.Open(this.address, Service);
        }

        [Fact]
        public void EjecutarSQLLogsInAgainAfterTheServerDropsTheSession()
        {
            this.Login("clave");
            this.DropSessions();
            Assert.Equal(0, this.KslPrueb.EjecutarSQL(new object[] { "SELECT 1" }, out this.dataOut, out this.error));
            // The company is null because the new session never received AsignaEmpresa.
            Assert.Equal(new object[] { null, "SELECT 1" }, this.dataOut);
        }

        [Fact]
        public void AFailedLoginAgainAfterTheServerDropsTheSessionIsACOMExceptionWithTheServerMessage()
        {
            // The last credentials given were invalid, so the new login after the drop fails, and
            // the server's message surfaces as an exception rather than as EjecutarSQL's error
            // output.
            this.Login("");
            this.DropSessions();
            COMException exception = Assert.Throws<COMException>(() => this.KslPrueb.EjecutarSQL(new object[] { "SELECT 1" }, out this.dataOut, out this.error));
            Assert.Equal("Usuario o clave no validos", exception.Message);
        }

        // Mono's WCF never faults a client channel by itself: fault KSlPrueb's channel as .NET's WCF does.
        private void FaultChannel()
        {
            // Reaches through KSlPrueb's private field com to the remoting proxy behind it and
            // then to that proxy's private channel field, so renaming either field breaks this
            // helper.
            object channel = RemotingServices.GetRealProxy(typeof(KSlPrueb).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.kactus));
            channel = channel.GetType().GetField("channel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(channel);
            typeof(CommunicationObject).GetMethod("Fault", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(channel, null);
        }

        [Fact]
        public void DisposeClosesAnOpenChannelAndAbortsAFaultedOne()
        {
            // After Dispose, every call throws a COMException until Set_Appserver connects the
            // same object again.
            this.kactus.Dispose();
            Assert.Throws<COMException>(() => this.KslPrueb.BuscarFechaServidor());
            this.kactus.Set_Appserver(this.address, Service);
            this.FaultChannel();
            // Passes only if Dispose returns without throwing on a faulted channel.
            this.kactus.Dispose();
        }
    }
}
