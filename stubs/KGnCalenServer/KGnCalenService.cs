// Stand-in for the application server's service, which can't be had here: one instance per
// session. Each answer is computed from the call's arguments and the session's user and company.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using KGnCalenBD.ServiceReference;

namespace KGnCalenServer
{
    // IncludeExceptionDetailInFaults: Mono sends a FaultException's own text only with it.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KGnCalenService : IKGnCalenWCF
    {
        // Provider data applied through AS_ApplyUpdates, kept for the server's life.
        private static readonly ConcurrentDictionary<string, object> datos = new ConcurrentDictionary<string, object>();
        private string usuario;
        private string empresa;

        // The session's user and company followed by the call's arguments.
        private object[] Sesion(params object[] valores)
        {
            if (usuario == null)
            {
                throw new FaultException("No hay una sesion iniciada, ingrese primero");
            }
            return new object[] { usuario, empresa }.Concat(valores).ToArray();
        }

        private string Texto(params object[] valores)
        {
            return string.Join("|", Sesion(valores));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            datos[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Sesion();
            RecsOut = Count;
            object registros;
            return datos.TryGetValue(ProviderName, out registros) ? registros : null;
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            return string.Join(",", datos.Keys.OrderBy(n => n));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Texto(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Texto(ProviderName, Row, RequestType, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Texto(new object[] { ProviderName }.Concat(Data).ToArray());
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Texto(ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = Sesion(pDataIN);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("Salida: " + Texto(pStCodProg));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = Sesion(pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray());
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = Sesion(pDataIN);
            pStError = "";
            return 0;
        }
    }
}
