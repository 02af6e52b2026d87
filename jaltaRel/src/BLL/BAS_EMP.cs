/*
 * Business-layer front for employee records, with most members forwarding to the DAL object from
 * DataAccess.CreateBAS_EMP. IsExistSFZH and SFZHRepCheck, like DeleteByAppUID, build SQL strings
 * themselves and escape the values with SqlValue. They query DbHelperOleDb directly, and each is
 * scoped to one appuid. AddRange staggers creation times before calling Add for each model.
 */
using jaltaRel.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace jaltaRel.BLL
{
    public class BAS_EMP
    {
        private readonly IDAL.IBAS_EMP dal = DALFactory.DataAccess.CreateBAS_EMP();
        public BAS_EMP()
        { }

        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public bool DeleteByAppUID(string appUID)
        {
            string sql = string.Format("delete from bas_emp where appuid='{0}'", SqlValue(appUID));
            int ret = DBUtility.DbHelperOleDb.ExecuteSql(sql);
            // Returns true for any count of zero or more, including when nothing matched.
            return ret > -1;
        }

        public Model.BAS_EMP Copy(Model.BAS_EMP oriEmp)
        {
            if (oriEmp == null)
                return null;
            return oriEmp.CopyTo<Model.BAS_EMP>(null);
        }

        public bool IsExistSFZH(string appUID, string sfzh)
        {
            string sql = string.Format("select count(certno) from bas_emp where certno ='{0}' and appuid ='{1}'", SqlValue(sfzh), SqlValue(appUID));
            DataSet ds = DBUtility.DbHelperOleDb.Query(sql);
            // A missing data set reads as no match.
            if (ds == null)
                return false;

            // A count query yields one row with one cell, so this reads the count directly.
            int count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            // Comparing the int count with 0.1 is true for any count of 1 or more.
            return count > 0.1;
        }

        public List<string> SFZHRepCheck(string appUID)
        {
            // Groups one app's rows by certno and keeps only numbers held by more than one row, so
            // a number found in three rows appears once in the result.
            string sql = string.Format("select certno,count(certno)  from bas_emp where appuid ='{0}' group by certno having count(certno)>1", SqlValue(appUID));
            DataSet ds = DBUtility.DbHelperOleDb.Query(sql);
            if (ds == null || ds.Tables.Count == 0)
                return null;
            List<string> list = new List<string>();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                list.Add(Convert.ToString(dr[0]));
            }
            return list;
        }


        public bool Exists(string empuid)
        {
            return dal.Exists(empuid);
        }

        public bool Add(Model.BAS_EMP model)
        {
            return dal.Add(model);
        }
        /// <summary>
        /// 顺序执行添加操作，可以保证时间有差
        /// </summary>
        public bool AddRange(List<Model.BAS_EMP> models)
        {
            if (models == null || models.Count == 0)
                return false;
            bool ret = false;
            DateTime baseTime = DateTime.Now;
            int space = 0;
            foreach (Model.BAS_EMP model in models)
            {
                 // Each model is stamped with the shared base time plus its position in seconds,
                 // so the first three get base, base+1s and base+2s.
                 model.CreateTime = baseTime.AddSeconds(space++);
               ret= Add(model);
               // Returns false at the first failure without undoing Adds already made in this
               // loop.
               if (!ret)
                   return ret;
            }
            return ret;
        }
        public bool Update(Model.BAS_EMP model)
        {
            return dal.Update(model);
        }
        public bool Delete(string empuid)
        {
            return dal.Delete(empuid);
        }
        public bool DeleteList(string empuidlist)
        {
            return dal.DeleteList(empuidlist);
        }

        public Model.BAS_EMP GetModel(string empuid)
        {
            return dal.GetModel(empuid);
        }
        
        public DataSet GetList(string strWhere)
        {
            return dal.GetList(strWhere);
        }
                
        public List<Model.BAS_EMP> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            // Only the first table is mapped; DataTableToList leaves out rows that the DAL turns
            // into null.
            return DataTableToList(ds.Tables[0]);
        }
      
        public List<Model.BAS_EMP> DataTableToList(DataTable dt)
        {
            List<Model.BAS_EMP> modelList = new List<Model.BAS_EMP>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                Model.BAS_EMP model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = dal.DataRowToModel(dt.Rows[n]);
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
