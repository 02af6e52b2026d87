/*
 * Creates the data-access objects that the BLL classes use. Each Create method builds a full type
 * name under the jaltaRel.OleDbDAL namespace, instantiates that type by reflection through
 * CreateObject and casts it to the matching IDAL interface. The BLL wrappers call these methods
 * from field initializers, so each wrapper instance gets a new DAL object.
 */
using System.Reflection;
using jaltaRel.IDAL;
namespace jaltaRel.DALFactory
{
	/// <summary>
	/// Abstract Factory pattern to create the DAL
	/// </summary>
	public sealed class DataAccess
	{
		/// <summary>
		/// Namespace prefix for every DAL type name, e.g. CreateBAS_EMP asks for
		/// jaltaRel.OleDbDAL.BAS_EMP.
		/// </summary>
		private static readonly string AssemblyPath = "jaltaRel.OleDbDAL";
		
		public static object CreateObject(string AssemblyPath,string ClassNamespace)
		{
			object objType = null;
			try
			{
				// Looks the type up by full name in the executing assembly and runs its public
				// parameterless constructor. CreateInstance returns null when no such type exists,
				// and any exception is swallowed, so failures surface as null.
				objType = Assembly.GetExecutingAssembly().CreateInstance(ClassNamespace);
			}
			catch
			{
			}
			return objType;
		}
		public static IADP_SYSBINFILE_DIC CreateADP_SYSBINFILE_DIC()
		{
            
			string ClassNamespace=AssemblyPath+".ADP_SYSBINFILE_DIC";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			// A null object casts to a null interface, so callers receive null; an object of the
			// wrong type would throw InvalidCastException here instead.
			return (IADP_SYSBINFILE_DIC)objType;
		}
		public static IADP_CHECKRULE CreateADP_CHECKRULE()
		{
            
			string ClassNamespace=AssemblyPath+".ADP_CHECKRULE";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IADP_CHECKRULE)objType;
		}
		public static IADP_CANTON CreateADP_CANTON()
		{
            
			string ClassNamespace=AssemblyPath+".ADP_CANTON";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IADP_CANTON)objType;
		}
		public static IADP_SYSBINFILE CreateADP_SYSBINFILE()
		{
            
			string ClassNamespace=AssemblyPath+".ADP_SYSBINFILE";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IADP_SYSBINFILE)objType;
		}
		public static IADP_SYSBINFILEBODY CreateADP_SYSBINFILEBODY()
		{
            
			string ClassNamespace=AssemblyPath+".ADP_SYSBINFILEBODY";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IADP_SYSBINFILEBODY)objType;
		}
		public static IAPP_APPINFOR CreateAPP_APPINFOR()
		{
            
			string ClassNamespace=AssemblyPath+".APP_APPINFOR";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IAPP_APPINFOR)objType;
		}
		public static IAUTHORITYTYPES CreateAUTHORITYTYPES()
		{
            
			string ClassNamespace=AssemblyPath+".AUTHORITYTYPES";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IAUTHORITYTYPES)objType;
		}

        public static IBAS_DEVICE CreateBAS_DEVICE()
        {

            // The suffix must match the DAL class name exactly, because this CreateInstance
            // overload is case-sensitive.
            string ClassNamespace = AssemblyPath + ".BAS_DEVICE";
            object objType = CreateObject(AssemblyPath, ClassNamespace);
            return (IBAS_DEVICE)objType;
        }

		public static IMD_KCZZ_DICTIONARY CreateMD_KCZZ_DICTIONARY()
		{
            
			string ClassNamespace=AssemblyPath+".MD_KCZZ_DICTIONARY";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IMD_KCZZ_DICTIONARY)objType;
		}

		public static IBAS_EMP CreateBAS_EMP()
		{
            
			string ClassNamespace=AssemblyPath+".BAS_EMP";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IBAS_EMP)objType;
		}
		public static IBAS_ORG CreateBAS_ORG()
		{
            
			string ClassNamespace=AssemblyPath+".BAS_ORG";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IBAS_ORG)objType;
		}
		public static IBAS_ORGWORK CreateBAS_ORGWORK()
		{
            
			string ClassNamespace=AssemblyPath+".BAS_ORGWORK";
            object objType = CreateObject(AssemblyPath, ClassNamespace);
			return (IBAS_ORGWORK)objType;
		}
		public static IMGR_GLBPARA CreateMGR_GLBPARA()
		{
            
			string ClassNamespace=AssemblyPath+".MGR_GLBPARA";
			object objType=CreateObject(AssemblyPath,ClassNamespace);
			return (IMGR_GLBPARA)objType;
		}
	}
}
