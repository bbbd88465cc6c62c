// Plays the desktop client's part: creates a KGnCalen as a COM caller would and runs one session.
// Example.exe <host:port> <usuario> <clave> <empresa>
using System;
using KGnCalenBD;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Renders a reply for the console: an object array is joined with commas, so { "ana" }
        /// prints as ana, and anything else goes through Convert.ToString, which gives an empty
        /// string for null.
        /// </summary>
        private static string Texto(object valor)
        {
            return valor is object[] ? string.Join(",", (object[])valor) : Convert.ToString(valor);
        }

        public static int Main(string[] args)
        {
            KGnCalen cliente = new KGnCalen();
            // args[0] is the server's host:port, and the client is pointed at it before any other
            // call.
            cliente.Set_Appserver(args[0], "KGnCalenWCF");

            object salida;
            string error;
            // Only a result of 1 counts as a failed login; the process then exits with code 1 and
            // skips the company and data calls that follow.
            if (cliente.ProgramLogin(new object[] { args[1], args[2] }, out salida, out error) == 1)
            {
                Console.WriteLine("Ingreso fallido: " + error);
                return 1;
            }
            Console.WriteLine("Ingreso: " + Texto(salida));

            // The company is assigned after login, so the calls after it run for this user and
            // company.
            cliente.AsignaEmpresa(new object[] { args[3] });
            Console.WriteLine("Empresa: " + args[3]);
            Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());

            cliente.EjecutarSQL(new object[] { "select * from empleados" }, out salida, out error);
            Console.WriteLine("SQL: " + Texto(salida));

            int errores;
            object owner = "";
            cliente.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3 }, 0, out errores, ref owner);
            Console.WriteLine("Errores al aplicar: " + errores);

            int registros;
            object parametros = DBNull.Value;
            object datos = cliente.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref owner);
            // BitConverter renders the returned bytes as hyphenated hex, e.g. bytes 1, 2, 3 print
            // as 01-02-03.
            Console.WriteLine("Registros: " + BitConverter.ToString((byte[])datos));

            cliente.ActualizarSalidas("Example");
            Console.WriteLine("Salida registrada");
            // Dispose comes last because it closes the client's channel, and later calls on this
            // instance fail.
            cliente.Dispose();
            return 0;
        }
    }
}
