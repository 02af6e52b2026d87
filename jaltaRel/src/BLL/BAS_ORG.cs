/*
 * Business-layer front for organisation records, forwarding to the DAL object from
 * DataAccess.CreateBAS_ORG. DeleteByAppUID and ExistsByAppUID run their own SQL through
 * DbHelperOleDb, with values escaped by SqlValue. The rest, including GetMaxId, pass straight
 * through to the DAL.
 */
using jaltaRel.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace jaltaRel.BLL
{
    public class BAS_ORG
    {
        private readonly IDAL.IBAS_ORG dal = DALFactory.DataAccess.CreateBAS_ORG();
        public BAS_ORG()
        { }

        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public bool DeleteByAppUID(string appUID)
        {
            string sql = string.Format("delete from bas_org where appuid='{0}'", SqlValue(appUID));
            int ret = DBUtility.DbHelperOleDb.ExecuteSql(sql);
            // Any count of zero or more is success, so a delete that matches nothing returns true.
            return ret > -1;
        }

        public Model.BAS_ORG Copy(Model.BAS_ORG oriOrg)
        {
            if (oriOrg == null)
                return null;
            return oriOrg.CopyTo<Model.BAS_ORG>(null);
        }

        public int GetMaxId()
        {
            return dal.GetMaxId();
        }

        public bool ExistsByAppUID(string appUID)
        {
            string sql = string.Format("select count(appuid) from bas_org where appuid = '{0}'", SqlValue(appUID));
            DataSet ds = DBUtility.DbHelperOleDb.Query(sql);
            // No data set or no table is reported as not existing.
            if (ds == null || ds.Tables.Count == 0)
                return false;
            // The count query returns a single row; any count above zero means at least one
            // organisation row carries this appuid.
            return Convert.ToInt32(ds.Tables[0].Rows[0][0])>0;
        }

        /// <summary>
        /// Takes an int key while Delete and GetModel take a string orgUID; the DAL decides what
        /// each one matches.
        /// </summary>
        public bool Exists(int qtsb)
        {
            return dal.Exists(qtsb);
        }

        public bool Add(Model.BAS_ORG model)
        {
            return dal.Add(model);
        }
        public bool Update(Model.BAS_ORG model)
        {
            return dal.Update(model);
        }
        public bool Delete(string orgUID)
        {
            return dal.Delete(orgUID);
        }
        public bool DeleteList(string qtsblist)
        {
            return dal.DeleteList(qtsblist);
        }
       
        public Model.BAS_ORG GetModel(string orgUID)
        {
            return dal.GetModel(orgUID);
        }
       
        public DataSet GetList(string strWhere)
        {
            return dal.GetList(strWhere);
        }
                
        public List<Model.BAS_ORG> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            // Maps only the first table of the returned set.
            return DataTableToList(ds.Tables[0]);
        }
      
        public List<Model.BAS_ORG> DataTableToList(DataTable dt)
        {
            List<Model.BAS_ORG> modelList = new List<Model.BAS_ORG>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                Model.BAS_ORG model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = dal.DataRowToModel(dt.Rows[n]);
                    // Null models are skipped, so the result can hold fewer items than the table
                    // has rows.
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        public DataSet GetAllList()
        {
            return GetList("");
        }
    }
}
