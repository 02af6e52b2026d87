/*
 * Business-layer front for BAS_ORGWORK records, handing most calls to the DAL object from
 * DataAccess.CreateBAS_ORGWORK. Only DeleteByAppUID writes SQL itself and sends it through
 * DbHelperOleDb. AddRange assigns staggered CreateTime values and then calls Add for each model in
 * list order. GetModelList reads the first table of GetList through DataTableToList.
 */
using jaltaRel.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace jaltaRel.BLL
{
    public class BAS_ORGWORK
    {
        private readonly IDAL.IBAS_ORGWORK dal = DALFactory.DataAccess.CreateBAS_ORGWORK();
        public BAS_ORGWORK()
        { }

        private static string SqlValue(string value)
        {
            // Single quotes are doubled so the text stays one SQL string literal, e.g. x'y becomes
            // x''y; a null value comes back as null.
            return value == null ? null : value.Replace("'", "''");
        }

        public bool DeleteByAppUID(string appUID)
        {
            string sql = string.Format("delete from BAS_ORGWORK where appuid='{0}'", SqlValue(appUID));
            int ret = DBUtility.DbHelperOleDb.ExecuteSql(sql);
            // Success is any result of zero or more, so an appuid with no rows still yields true.
            return ret > -1;
        }
        public Model.BAS_ORGWORK Copy(Model.BAS_ORGWORK oriOrgWork)
        {
            if (oriOrgWork == null)
                return null;
            return oriOrgWork.CopyTo<Model.BAS_ORGWORK>(null);
        }

        public bool Exists(string WorkUID)
        {
            return dal.Exists(WorkUID);
        }

        /// <summary>
        /// 顺序执行添加操作，可以保证时间有差
        /// </summary>
        public bool AddRange(List<Model.BAS_ORGWORK> models)
        {
            // Null or empty input returns false because no Add ran.
            if (models == null || models.Count == 0)
                return false;
            bool ret = false;
            DateTime baseTime = DateTime.Now;
            int space = 0;
            foreach (Model.BAS_ORGWORK model in models)
            {
                 // Offsets grow by one second per model, e.g. the fourth model gets the base time
                 // plus 3 s, keeping creation times distinct and ordered.
                 model.CreateTime = baseTime.AddSeconds(space++);
               ret= Add(model);
               // Once one Add fails, later models are neither added nor stamped.
               if (!ret)
                   return ret;
            }
            return ret;
        }
        public bool Add(Model.BAS_ORGWORK model)
        {
            return dal.Add(model);
        }
        public bool Update(Model.BAS_ORGWORK model)
        {
            return dal.Update(model);
        }
        public bool Delete(string WorkUID)
        {
            return dal.Delete(WorkUID);
        }
        public bool DeleteList(string WorkUIDlist)
        {
            return dal.DeleteList(WorkUIDlist);
        }

        public Model.BAS_ORGWORK GetModel(string WorkUID)
        {
            return dal.GetModel(WorkUID);
        }
        
        public DataSet GetList(string strWhere)
        {
            return dal.GetList(strWhere);
        }
                
        public List<Model.BAS_ORGWORK> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
      
        public List<Model.BAS_ORGWORK> DataTableToList(DataTable dt)
        {
            List<Model.BAS_ORGWORK> modelList = new List<Model.BAS_ORGWORK>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                Model.BAS_ORGWORK model;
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
