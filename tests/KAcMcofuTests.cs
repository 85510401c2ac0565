using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KAcMcofuBD;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KAcMcofuBD.Tests
{
    // Drives KAcMcofu as a COM client would, through ServiceWrapper and net.tcp, against the
    // stand-in application server hosted on a free port of this machine.
    public class KAcMcofuTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        readonly KAcMcofu client = new KAcMcofu();
        object owner;

        public KAcMcofuTests()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped so the
            // server can open that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Program.Open(port, "KAcMcofu", "programas");
        }

        public void Dispose()
        {
            host.Abort();
        }

        int Login(string user)
        {
            client.Set_Appserver("localhost:" + port, "KAcMcofu");
            object output;
            string error;
            return client.ProgramLogin(new object[] { user, "clave" }, out output, out error);
        }

        void Apply(string provider, string delta)
        {
            int errors;
            client.AS_ApplyUpdates(provider, delta, 0, out errors, ref owner);
        }

        /// <summary>
        /// The new host has no sessions, so the client's old channel and logged-in user are gone,
        /// while the static records survive.
        /// </summary>
        void RestartServer()
        {
            host.Abort();
            host = AppServer.Program.Open(port, "KAcMcofu", "programas");
        }

        /// <summary>
        /// The server writes from this process, so its Console.WriteLine output lands in the
        /// StringWriter; finally restores Console.Out even if call throws.
        /// </summary>
        static string ServerConsole(Action call)
        {
            var original = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { call(); }
            finally { Console.SetOut(original); }
            return output.ToString();
        }

        [Fact]
        public void SetAppserverAndProgramLoginLogIn()
        {
            client.Set_Appserver("localhost:" + port, "KAcMcofu");
            object output;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "clave" }, out output, out error));
            Assert.Equal(new object[] { "ana" }, output);
        }

        [Fact]
        public void AsignaEmpresaSetsTheCompanyThatGenericAnswersWith()
        {
            Login("ana");
            client.AsignaEmpresa(new object[] { "EMP7" });
            object output;
            Assert.Equal(2, client.Generic(new object[] { "uno", "dos" }, out output));
            // Each item gets the company set by AsignaEmpresa as prefix, so EMP7 + uno gives
            // EMP7uno, and the code is the item count.
            Assert.Equal(new object[] { "EMP7uno", "EMP7dos" }, output);
        }

        [Fact]
        public void ApplyUpdatesThenGetRecords()
        {
            Login("ana");
            int errors, recs;
            object result = client.AS_ApplyUpdates("Facturas", "F1 norte\nF2 sur\nF3 norte", 0, out errors, ref owner);
            // The server returns null; the test expects the caller to see DBNull.Value instead.
            Assert.Equal(DBNull.Value, result);
            Assert.Equal(0, errors);
            object param = new object[] { 1, "x" };
            // F1 norte and F3 norte contain norte; Count 1 keeps the first, so the result is F1
            // norte and recs is 1.
            Assert.Equal("F1 norte", client.AS_GetRecords("Facturas", 1, out recs, 0, "norte", ref param, ref owner));
            Assert.Equal(1, recs);
            // The array sent as Params is expected back as an empty string.
            Assert.Equal("", param);
        }

        [Fact]
        public void GetProviderNames()
        {
            Login("ana");
            Apply("Bancos", "B1");
            Apply("Cargos", "C1");
            // Names come back joined by newlines and include providers from earlier tests, hence
            // Split and Contains.
            var names = ((string)client.AS_GetProviderNames()).Split('\n');
            Assert.Contains("Bancos", names);
            Assert.Contains("Cargos", names);
        }

        [Fact]
        public void GetParams()
        {
            Login("ana");
            Apply("Sedes", "S1\nS2\nS3");
            Assert.Equal(3, client.AS_GetParams("Sedes", ref owner));
        }

        [Fact]
        public void RowRequest()
        {
            Login("ana");
            Apply("Cuentas", "K1 caja\nK2 banco");
            Assert.Equal("K2 banco", client.AS_RowRequest("Cuentas", "K2", 0, ref owner));
        }

        [Fact]
        public void ExecuteRemovesTheMatchingRecords()
        {
            Login("ana");
            Apply("Turnos", "T1 noche\nT2 dia\nT3 noche");
            object param = null;
            // Both noche records are removed and the removal count comes back in param, leaving
            // one record.
            client.AS_Execute("Turnos", "noche", ref param, ref owner);
            Assert.Equal(2, param);
            Assert.Equal(1, client.AS_GetParams("Turnos", ref owner));
        }

        [Fact]
        public void DataRequest()
        {
            Login("ana");
            Apply("Cargos2", "A1 jefe\nB1 auxiliar\nC1 analista");
            // Records starting with A or C come back in stored order; B1 auxiliar is skipped.
            Assert.Equal("A1 jefe\nC1 analista", client.AS_DataRequest("Cargos2", new object[] { "A", "C" }));
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login("ana");
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Login("luis");
            // The server prints the session's user, so luis appearing shows the login belongs to
            // this session.
            Assert.Contains("Salida de luis: NOM001", ServerConsole(() => client.ActualizarSalidas("NOM001")));
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login("ana");
            object output;
            client.BuscarPathProgramaArreglo(new object[] { "NOM001", "CON002" }, "/p", "A", "ana", out output);
            // Each code becomes programas/code.exe plus the parameters, programas being the folder
            // given to Open.
            Assert.Equal(new object[] { Path.Combine("programas", "NOM001.exe") + " /p", Path.Combine("programas", "CON002.exe") + " /p" }, output);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login("ana");
            int res = 0;
            // res is set inside the lambda so its value, 3 items, can be checked after the
            // capture.
            Assert.Contains("RMT: R1 2026 12", ServerConsole(() => res = client.GenerarRMT(new object[] { "R1", 2026, 12 })));
            Assert.Equal(3, res);
        }

        [Fact]
        public void EjecutarSQL()
        {
            Login("ana");
            object output;
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "DELETE FROM t WHERE a = @a AND b = @b", 1, "x" }, out output, out error));
            // Three items give the statement plus a parameter count of 3 - 1 = 2.
            Assert.Equal(new object[] { "DELETE FROM t WHERE a = @a AND b = @b", 2 }, output);
        }

        [Fact]
        public void ACallAfterDisposeFails()
        {
            Login("ana");
            client.Dispose();
            Assert.Throws<COMException>(() => client.AS_GetProviderNames());
        }

        [Fact]
        public void RefusedLoginsAndFaultsReachTheCaller()
        {
            // Without a prior Set_Appserver the call is expected to fail with a message naming
            // NullReferenceException.
            Assert.Contains("NullReferenceException", Assert.Throws<COMException>(() => client.AS_GetProviderNames()).Message);
            client.Set_Appserver("localhost:" + port, "KAcMcofu");
            object output;
            string error;
            Assert.Equal(1, client.ProgramLogin(new object[] { "", "clave" }, out output, out error));
            Assert.Equal("Usuario o clave no valido", error);
            // A refused login leaves the session without a user, so the LoggedIn fault text
            // becomes the exception message.
            Assert.Equal("Session has not logged in", Assert.Throws<COMException>(() => client.AS_GetProviderNames()).Message);
            Login("ana");
            int recs;
            object param = "";
            // Vacio never received updates, so AS_GetRecords faults on an empty provider.
            Assert.Equal("Provider Vacio holds no records", Assert.Throws<COMException>(() => client.AS_GetRecords("Vacio", -1, out recs, 0, "", ref param, ref owner)).Message);
        }

        [Fact]
        public void ComNullsBecomeTheContractsValues()
        {
            Login("ana");
            client.AsignaEmpresa(new object[] { "E2" });
            Apply("Nulos", "N1\nN2");
            int recs;
            object param = DBNull.Value;
            // String.Contains throws on null, so the null CommandText must reach the server as a
            // string every record contains.
            Assert.Equal("N1\nN2", client.AS_GetRecords("Nulos", -1, out recs, 0, null, ref param, ref owner));
            // DBNull must arrive as a one-item array whose item prints empty: every record starts
            // with an empty prefix here, and below Generic returns 1 with E2 + empty giving E2.
            Assert.Equal("N1\nN2", client.AS_DataRequest("Nulos", DBNull.Value));
            object output;
            Assert.Equal(1, client.Generic(DBNull.Value, out output));
            Assert.Equal(new object[] { "E2" }, output);
        }

        [Fact]
        public void AfterARestartCallsReconnectAndReplayTheLogin()
        {
            Login("ana");
            Apply("Reconexion", "R1 uno\nR2 dos");
            RestartServer();
            int recs;
            object param = "";
            // This succeeds only if the client reconnects and logs in again, since the new host
            // has no session user.
            Assert.Equal("R2 dos", client.AS_GetRecords("Reconexion", -1, out recs, 0, "dos", ref param, ref owner));
            // After a timeout (what a dropped connection gives under Mono) writes are not sent again,
            // but the channel and login are renewed for the next call.
            RestartServer();
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => Apply("Reconexion", "R3 tres")).Message);
            // Two records show R3 tres was not added, and this call works on the renewed channel.
            Assert.Equal(2, client.AS_GetParams("Reconexion", ref owner));
            RestartServer();
            object output;
            string error;
            // No SQL: line on the server shows the failed EjecutarSQL was not sent again; the next
            // call succeeds.
            Assert.DoesNotContain("SQL:", ServerConsole(() => Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "SELECT 1" }, out output, out error))));
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out output, out error));
            Assert.Equal(new object[] { "SELECT 1", 0 }, output);
            RestartServer();
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out output)).Message);
        }

        [Fact]
        public void AReplayedLoginThatIsRefusedThrows()
        {
            Assert.Equal(1, Login(""));
            RestartServer();
            int recs;
            object param = "";
            // After the restart the client's renewed login is refused again, and that refusal text
            // is expected as the message.
            Assert.Equal("Usuario o clave no valido", Assert.Throws<COMException>(() => client.AS_GetRecords("Reconexion", -1, out recs, 0, "", ref param, ref owner)).Message);
        }
    }
}
