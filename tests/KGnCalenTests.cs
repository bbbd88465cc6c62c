/*
 * Runs each test against KGnCalenService hosted in this same process, through a KGnCalen client
 * pointed at that host with Set_Appserver. xUnit builds a new class instance for each test, so
 * each test gets its own port, host and client, and Dispose aborts the host. Most tests log in
 * first, because the service refuses calls without a user, and check that replies carry the
 * session's user and company ahead of the call's arguments. Server faults and a closed channel
 * reach the caller as COMException. ReiniciarServidor swaps the host at the same address to test
 * reconnection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KGnCalenBD.Tests
{
    /// <summary>
    /// Each test drives a KGnCalen as a caller does, against the stand-in's service hosted in this
    /// process on a free loopback port.
    /// </summary>
    public class KGnCalenTests : IDisposable
    {
        private readonly string direccion;
        private ServiceHost host;
        private readonly KGnCalen cliente = new KGnCalen();

        public KGnCalenTests()
        {
            // Port 0 lets the OS pick a free loopback port. The listener only reads that port and
            // is stopped before the host opens on it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            direccion = "localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KGnCalenServer.Program.Abrir(direccion);
            cliente.Set_Appserver(direccion, "KGnCalenWCF");
        }

        public void Dispose()
        {
            // Abort ends the host at once, without waiting for open sessions to close.
            host.Abort();
        }

        private void Ingresar()
        {
            object salida;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
        }

        /// <summary>
        /// The new host starts with no sessions, so the server has lost the user and company.
        /// Provider data survives because the service keeps it in a static dictionary.
        /// </summary>
        private void ReiniciarServidor()
        {
            host.Abort();
            host = KGnCalenServer.Program.Abrir(direccion);
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuarioOMensaje()
        {
            object salida;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
            Assert.Equal(new object[] { "ana" }, salida);

            // An empty password gives 1 and the message in pStError.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana", "" }, out salida, out error));
            Assert.Equal("Usuario o clave vacios", error);
        }

        [Fact]
        public void EjecutarSQL_UsaLaEmpresaAsignada()
        {
            Ingresar();
            cliente.AsignaEmpresa(new object[] { "EMP01" });
            object salida;
            string error;
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "select * from nomina" }, out salida, out error));
            // The output is the user, then the assigned company, then the SQL sent.
            Assert.Equal(new object[] { "ana", "EMP01", "select * from nomina" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void Proveedor_GuardaYDevuelveLosDatos()
        {
            Ingresar();
            byte[] delta = { 1, 2, 3 };
            int errores;
            object owner = "";
            // The service returns null here, and the caller receives it as DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("dspEmpleados", delta, 0, out errores, ref owner));
            Assert.Equal(0, errores);

            int registros;
            object parametros = DBNull.Value;
            // The stored Delta comes back for the same provider name, and RecsOut echoes the
            // requested count of 5.
            Assert.Equal(delta, cliente.AS_GetRecords("dspEmpleados", 5, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(5, registros);
            Assert.Equal("", parametros);
            // Contains rather than equality: the provider dictionary is static and shared by every
            // test in the process, so other tests' providers may be listed too.
            Assert.Contains("dspEmpleados", ((string)cliente.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void OtrasLlamadasDelProveedor_LleganAlServidor()
        {
            Ingresar();
            cliente.AsignaEmpresa(new object[] { "EMP01" });
            object owner = "o1";
            // Each of these replies is the user, the company and the call's arguments joined with
            // '|'.
            Assert.Equal("ana|EMP01|dspCargos|o1", cliente.AS_GetParams("dspCargos", ref owner));
            Assert.Equal("ana|EMP01|dspCargos|fila|2|o1", cliente.AS_RowRequest("dspCargos", "fila", 2, ref owner));
            Assert.Equal("ana|EMP01|dspCargos|a|b", cliente.AS_DataRequest("dspCargos", new object[] { "a", "b" }));
            // DBNull.Value arrives as one empty element, hence the trailing separator.
            Assert.Equal("ana|EMP01|dspCargos|", cliente.AS_DataRequest("dspCargos", DBNull.Value));
            object parametros = "p1";
            // AS_Execute has no return value; its reply comes back through the Params ref
            // argument.
            cliente.AS_Execute("dspCargos", "delete from cargos", ref parametros, ref owner);
            Assert.Equal("ana|EMP01|dspCargos|delete from cargos|p1|o1", parametros);
        }

        [Fact]
        public void LlamadasGenerales_LleganAlServidor()
        {
            Ingresar();
            cliente.AsignaEmpresa(new object[] { "EMP01" });
            object salida;
            Assert.Equal(2, cliente.Generic(new object[] { "g1", 7 }, out salida));
            Assert.Equal(new object[] { "ana", "EMP01", "g1", 7 }, salida);
            // As with AS_DataRequest, DBNull.Value arrives as a single empty element, so the count
            // is 1.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "ana", "EMP01", "" }, salida);

            cliente.BuscarPathProgramaArreglo(new object[] { "KNmCalen" }, "prm", "A", "u1", out salida);
            Assert.Equal(new object[] { "ana", "EMP01", "KNmCalen", "prm", "A", "u1" }, salida);
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
            // The server runs in this process on the same clock, so its time must fall within a
            // minute of the test's.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            // ActualizarSalidas returns nothing and the service writes to Console in this same
            // process, so the test captures Console.Out and restores it in finally even if the
            // call throws.
            TextWriter consola = Console.Out;
            StringWriter escrito = new StringWriter();
            Console.SetOut(escrito);
            try
            {
                cliente.ActualizarSalidas("KNmCalen");
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("ana|EMP01|KNmCalen", escrito.ToString());
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Ingresar();
            cliente.Dispose();
            object salida;
            // After Dispose, calls on the same instance fail as COMException.
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "g1" }, out salida));
        }

        [Fact]
        public void LlamadaSinIngresar_TraeElMensajeDelServidor()
        {
            object salida;
            string error;
            // The FaultException's text reaches the caller as the COMException message.
            COMException ex = Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal("No hay una sesion iniciada, ingrese primero", ex.Message);
        }

        [Fact]
        public void DatosQueNoSonArreglo_SonCOMException()
        {
            object salida;
            string error;
            // A value that is not an object array, where one is expected, fails as COMException
            // both before and after login.
            Assert.Throws<COMException>(() => cliente.ProgramLogin("ana", out salida, out error));
            Ingresar();
            Assert.Throws<COMException>(() => cliente.EjecutarSQL("select 1", out salida, out error));
        }

        [Fact]
        public void ServidorReiniciado_ReconectaYReintenta()
        {
            Ingresar();
            cliente.AsignaEmpresa(new object[] { "EMP01" });
            byte[] delta = { 9 };
            int errores;
            object owner = "";
            cliente.AS_ApplyUpdates("dspReconexion", delta, 0, out errores, ref owner);

            ReiniciarServidor();
            int registros;
            object parametros = DBNull.Value;
            // The service requires a user on the session, so this passes only if the client has
            // reconnected and the retried call runs with a user again. The Delta stored before the
            // restart is still there.
            Assert.Equal(delta, cliente.AS_GetRecords("dspReconexion", 1, out registros, 0, null, ref parametros, ref owner));

            ReiniciarServidor();
            object salida;
            string error;
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            // The company EMP01 assigned before the restarts is in effect again on the new
            // session.
            Assert.Equal(new object[] { "ana", "EMP01", "select 1" }, salida);

            // Mono reports the restarted server as a timeout: the Delta is not sent again.
            ReiniciarServidor();
            Assert.Throws<COMException>(() => cliente.AS_ApplyUpdates("dspSinReenvio", delta, 0, out errores, ref owner));
            // The Delta never reached the server, so nothing is stored under dspSinReenvio.
            Assert.Null(cliente.AS_GetRecords("dspSinReenvio", 1, out registros, 0, null, ref parametros, ref owner));
        }
    }
}
