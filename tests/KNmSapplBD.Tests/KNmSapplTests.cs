/*
 * Runs KNmSappl against the stub Kactus server in the same process and checks what each call sends
 * and gets back. xUnit builds a new instance for each test, so each test opens its own host on a
 * fresh loopback port with the single user ana. The server's console log is captured in registro
 * so tests can assert on the arguments the server received. Most tests must log in first, because
 * the stub faults any other operation on a session that has no user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmSapplBD.Tests
{
    public class KNmSapplTests : IDisposable
    {
        readonly int puerto;
        /// <summary>
        /// Receives everything written to Console, including the stub server's per-call log lines.
        /// </summary>
        readonly StringWriter registro = new StringWriter();
        ServiceHost host;
        readonly KNmSappl appserver = new KNmSappl();

        public KNmSapplTests()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped at once so the server
            // can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            // Synchronized because the server writes its log from WCF threads while the test reads
            // it.
            Console.SetOut(TextWriter.Synchronized(registro));
            host = KactusServer.Program.Abrir(puerto, new Dictionary<string, string> { { "ana", "secreta" } });
            appserver.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            // Abort tears the host down at once instead of waiting for open sessions to close.
            host.Abort();
        }

        int Login(string usuario, string clave, out object dataOUT, out string txtError)
        {
            return appserver.ProgramLogin(new object[] { usuario, clave }, out dataOUT, out txtError);
        }

        /// <summary>
        /// Asserts a successful login with the only user the host was opened with; other tests call
        /// this first.
        /// </summary>
        void Login()
        {
            object dataOUT;
            string txtError;
            Assert.Equal(0, Login("ana", "secreta", out dataOUT, out txtError));
        }

        /// <summary>
        /// Reopens on the same port with a new user table; the old sessions, and the user they
        /// held, are lost.
        /// </summary>
        void Reiniciar(Dictionary<string, string> usuarios)
        {
            host.Abort();
            host = KactusServer.Program.Abrir(puerto, usuarios);
        }

        [Fact]
        public void ProgramLoginAceptaElParDelServidorYRechazaOtro()
        {
            object dataOUT;
            string txtError;
            // A wrong password returns 1 with the server's message in txtError.
            Assert.Equal(1, Login("ana", "mala", out dataOUT, out txtError));
            Assert.Equal("El usuario o la contraseña no son válidos", txtError);
            Assert.Equal(0, Login("ana", "secreta", out dataOUT, out txtError));
            // The stub returns the user name as the only element of pDataOUT.
            Assert.Equal(new object[] { "ana" }, (object[])dataOUT);
        }

        [Fact]
        public void EscribeYLeeDatosDeUnProveedor()
        {
            Login();
            Midas.IAppServer midas = appserver;
            int errores, registros;
            object owner = "", parametros = DBNull.Value;
            // The stub returns null from AS_ApplyUpdates; the test expects the client to hand it
            // back as DBNull.Value.
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2 }, 0, out errores, ref owner));
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspEmpleados", new byte[] { 3 }, 0, out errores, ref owner));
            Assert.Equal(0, errores);
            // The stub joins every stored delta in order, {1,2} then {3} giving {1,2,3}, and
            // counts deltas rather than bytes, so registros is 2; Count -1 takes all.
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])midas.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(2, registros);
            // Contains rather than equality, since the stub's provider table is static and lists
            // every provider with stored data in the process.
            Assert.Contains("dspEmpleados", ((string)midas.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_GetRecordsEnviaCommandTextYParamsNormalizados()
        {
            Login();
            int registros;
            object owner = "", parametros = DBNull.Value;
            // Sends a null CommandText and DBNull Params; the first log assertion expects them to
            // arrive as "" and as a one-element array holding "".
            appserver.AS_GetRecords("dspVacio", 1, out registros, 0, null, ref parametros, ref owner);
            // A non-null Params is expected to arrive wrapped as {7}.
            parametros = 7;
            appserver.AS_GetRecords("dspVacio", 1, out registros, 0, "SELECT", ref parametros, ref owner);
            // The test expects the ref Params to come back as an empty string, not as the value
            // passed in.
            Assert.Equal("", parametros);
            Assert.Contains("AS_GetRecords usuario=\"ana\" empresa=null {\"dspVacio\", 1, 0, \"\", {\"\"}, \"\"}", registro.ToString());
            Assert.Contains("{\"dspVacio\", 1, 0, \"SELECT\", {7}, \"\"}", registro.ToString());
        }

        [Fact]
        public void AtiendePeticionesDeProveedor()
        {
            Login();
            object owner = "datos", parametros = "p1";
            // The stub echoes OwnerData, echoes Row, and returns Data's length, 2 here.
            Assert.Equal("datos", appserver.AS_GetParams("dspEmpleados", ref owner));
            Assert.Equal(new byte[] { 9 }, appserver.AS_RowRequest("dspEmpleados", new byte[] { 9 }, 1, ref owner));
            Assert.Equal(2, appserver.AS_DataRequest("dspEmpleados", new object[] { "a", "b" }));
            appserver.AS_Execute("dspEmpleados", "DELETE", ref parametros, ref owner);
            // The log shows Params and OwnerData reached AS_Execute as the plain strings passed.
            Assert.Contains("AS_Execute usuario=\"ana\" empresa=null {\"dspEmpleados\", \"DELETE\", \"p1\", \"datos\"}", registro.ToString());
        }

        [Fact]
        public void EnviaDBNullComoArregloConUnaCadenaVacia()
        {
            Login();
            object dataOUT;
            // DBNull is expected to reach the server as {""}, so the stub's length reply is 1.
            Assert.Equal(1, appserver.AS_DataRequest("dspEmpleados", DBNull.Value));
            Assert.Equal(1, appserver.Generic(DBNull.Value, out dataOUT));
            // Generic echoes its input, which shows the array the server actually received.
            Assert.Equal(new object[] { "" }, (object[])dataOUT);
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaFechaDelServidor()
        {
            Login();
            // Client and server share the machine clock, so a one-minute window either side is
            // enough.
            Assert.InRange(appserver.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void EjecutarSQLDevuelveLaRespuestaDelServidor()
        {
            Login();
            object dataOUT;
            string txtError;
            // The stub echoes the input array, returns its length and an empty error.
            Assert.Equal(2, appserver.EjecutarSQL(new object[] { "SELECT", 1 }, out dataOUT, out txtError));
            Assert.Equal(new object[] { "SELECT", 1 }, (object[])dataOUT);
            Assert.Equal("", txtError);
        }

        [Fact]
        public void GenericDevuelveLaRespuestaDelServidor()
        {
            Login();
            object dataOUT;
            Assert.Equal(3, appserver.Generic(new object[] { "a", 2, "c" }, out dataOUT));
            Assert.Equal(new object[] { "a", 2, "c" }, (object[])dataOUT);
        }

        [Fact]
        public void BuscaElPathDelProgramaYActualizaSalidas()
        {
            Login();
            object dataOUT;
            appserver.BuscarPathProgramaArreglo(new object[] { "NM001" }, "p", "A", "ana", out dataOUT);
            Assert.Equal(new object[] { "NM001" }, (object[])dataOUT);
            appserver.ActualizarSalidas("NM001");
            Assert.Contains("ActualizarSalidas usuario=\"ana\" empresa=null {\"NM001\"}", registro.ToString());
        }

        [Fact]
        public void AsignaEmpresaALaSesion()
        {
            Login();
            appserver.AsignaEmpresa(new object[] { "E01" });
            // Called only so the server logs the session's empresa, set by the previous call.
            appserver.BuscarFechaServidor();
            Assert.Contains("BuscarFechaServidor usuario=\"ana\" empresa=\"E01\"", registro.ToString());
        }

        [Fact]
        public void GenerarRMTDevuelveLaRespuestaDelServidor()
        {
            Login();
            Assert.Equal(2, appserver.GenerarRMT(new object[] { "R1", "R2" }));
        }

        [Fact]
        public void ProcesaYConsultaElProgreso()
        {
            Login();
            object dataOUT;
            string txtError;
            Assert.Equal(1, appserver.Procesar(new object[] { "P1" }, out dataOUT, out txtError));
            Assert.Equal(new object[] { "P1" }, (object[])dataOUT);
            Assert.Equal(2, appserver.Progreso(new object[] { "P1", 50 }, out dataOUT, out txtError));
            Assert.Equal(new object[] { "P1", 50 }, (object[])dataOUT);
        }

        [Fact]
        public void UnFalloDelServidorLlegaComoCOMException()
        {
            // No login, so the stub throws a FaultException; the test expects it to surface as a
            // COMException with the same message.
            COMException error = Assert.Throws<COMException>(() => appserver.BuscarFechaServidor());
            Assert.Equal("No ha iniciado sesión en el servidor Kactus", error.Message);
        }

        [Fact]
        public void ReconectaConElPrimerLoginTrasReiniciarElServidor()
        {
            Login();
            object dataOUT;
            string txtError;
            // The restarted host has a new session without a user; the call is expected to succeed
            // anyway, with the echoed one-element array giving 1.
            Reiniciar(new Dictionary<string, string> { { "ana", "secreta" } });
            Assert.Equal(1, appserver.EjecutarSQL(new object[] { "SELECT" }, out dataOUT, out txtError));
            Reiniciar(new Dictionary<string, string>());
            // With an empty user table, the call is expected to fail with the server's login
            // rejection message.
            COMException rechazo = Assert.Throws<COMException>(() => appserver.EjecutarSQL(new object[] { "SELECT" }, out dataOUT, out txtError));
            Assert.Equal("El usuario o la contraseña no son válidos", rechazo.Message);
            Reiniciar(new Dictionary<string, string>());
            // After a second restart, the test expects a message ending with the inactivity text
            // instead.
            COMException inactivo = Assert.Throws<COMException>(() => appserver.Generic(new object[] { "x" }, out dataOUT));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", inactivo.Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            Login();
            // After Dispose any further call is expected to throw a COMException.
            appserver.Dispose();
            Assert.Throws<COMException>(() => appserver.BuscarFechaServidor());
        }
    }
}
