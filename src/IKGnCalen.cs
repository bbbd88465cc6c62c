/*
 * Declares the COM-visible operations beyond the standard provider calls: connecting to the
 * application server, logging in, generic calls, date lookup, company selection and SQL execution.
 * Payloads are typed object so COM variants can carry arrays, and the implementation casts them to
 * object[].
 */
using System;
using Midas;
using System.Runtime.InteropServices;

namespace KGnCalenBD
{
    [ComVisible(true)]
    [Guid("527B44E5-584E-42FA-89EF-6F17812EA7F5")]
    public interface IKGnCalen
    {
        /// <summary>
        /// Must be called before any other member, because it creates the service channel that the
        /// implementation uses.
        /// </summary>
        void Set_Appserver(string valueA,string valueB);
        int ProgramLogin(
                                object p_data_in,
                                out object p_data_out,
                                out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
