// Stand-in for the Kactus application server, which can't be had here: it answers each operation of
// IKNmSapplWCF from what it receives, keeps MIDAS provider data in memory and logs every call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmSapplBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKactus : IKNmSapplWCF
    {
        public static IDictionary<string, string> Usuarios = new Dictionary<string, string>();
        static readonly Dictionary<string, List<byte[]>> proveedores = new Dictionary<string, List<byte[]>>();
        string usuario, empresa;

        static string Texto(object valor)
        {
            if (valor is byte[])
            {
                return "byte[" + ((byte[])valor).Length + "]";
            }
            if (valor is object[])
            {
                return "{" + string.Join(", ", ((object[])valor).Select(Texto)) + "}";
            }
            if (valor is string)
            {
                return "\"" + valor + "\"";
            }
            return valor == null ? "null" : valor.ToString();
        }

        void Registrar(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + " usuario=" + Texto(usuario) + " empresa=" + Texto(empresa) + " " + Texto(argumentos));
            if (usuario == null && operacion != "ProgramLogin")
            {
                throw new FaultException("No ha iniciado sesión en el servidor Kactus");
            }
        }

        int Devolver(string operacion, object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar(operacion, pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                {
                    proveedores[ProviderName] = new List<byte[]>();
                }
                proveedores[ProviderName].Add((byte[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<byte[]> registros;
            lock (proveedores)
            {
                proveedores.TryGetValue(ProviderName, out registros);
                registros = (registros ?? new List<byte[]>()).Take(Count == -1 ? int.MaxValue : Count).ToList();
            }
            RecsOut = registros.Count;
            return RecsOut == 0 ? null : registros.SelectMany(r => r).ToArray();
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (proveedores)
            {
                return string.Join(",", proveedores.Where(p => p.Value.Count > 0).Select(p => p.Key));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN[0]);
            string clave;
            if (Usuarios.TryGetValue((string)pDataIN[0], out clave) && clave == (string)pDataIN[1])
            {
                usuario = (string)pDataIN[0];
                pDataOUT = new object[] { usuario };
                pStError = "";
                return 0;
            }
            pDataOUT = null;
            pStError = "El usuario o la contraseña no son válidos";
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Devolver("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver("Progreso", pDataIn, out pDataOut, out pStError);
        }
    }
}
