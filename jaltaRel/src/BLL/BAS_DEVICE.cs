/*
 * Business-layer front for device records: most calls go unchanged to the DAL object from
 * DataAccess.CreateBAS_DEVICE. DeleteByAppUID instead builds its own SQL, escapes the value with
 * SqlValue and sends it through DbHelperOleDb. AddRange stamps creation times before handing each
 * model to Add, and GetModelList maps the first table of GetList through DataTableToList.
 */
using jaltaRel.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace jaltaRel.BLL
{
    public class BAS_DEVICE
    {
        /// <summary>
        /// Built in the field initializer, so each instance has its own DAL object; if the factory
        /// returns null, every forwarding call throws.
        /// </summary>
        private readonly IDAL.IBAS_DEVICE dal = DALFactory.DataAccess.CreateBAS_DEVICE();
        public BAS_DEVICE()
        { }

        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value fits inside a quoted SQL literal, e.g. a'b
            // becomes a''b; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        public bool DeleteByAppUID( string appUID)
        {
            string sql = string.Format("delete from bas_device where appuid='{0}'", SqlValue(appUID));
            int ret = DBUtility.DbHelperOleDb.ExecuteSql(sql);
            // Zero affected rows also counts as success.
            return ret > -1;
        }
        public Model.BAS_DEVICE Copy(Model.BAS_DEVICE oriDevice)
        {
            if (oriDevice == null)
                return null;
            return oriDevice.CopyTo<Model.BAS_DEVICE>(null);
        }

        public bool Exists(string deviceuid)
        {
            return dal.Exists(deviceuid);
        }

        /// <summary>
        /// 顺序执行添加操作，可以保证时间有差
        /// </summary>
        public bool AddRange(List<Model.BAS_DEVICE> models)
        {
            if (models == null || models.Count == 0)
                return false;
            bool ret = false;
            DateTime baseTime = DateTime.Now;
            int space = 0;
            foreach (Model.BAS_DEVICE model in models)
            {
                 // Each model gets the base time plus its index in seconds, e.g. three models get
                 // now, now+1s and now+2s, giving distinct times in list order; the caller's
                 // objects are changed.
                 model.CreateTime = baseTime.AddSeconds(space++);
               ret= Add(model);
               // The first failed Add ends the loop; earlier models were already passed to Add,
               // and later ones keep their old CreateTime.
               if (!ret)
                   return ret;
            }
            return ret;
        }
        public bool Add(Model.BAS_DEVICE model)
        {
            return dal.Add(model);
        }
        public bool Update(Model.BAS_DEVICE model)
        {
            return dal.Update(model);
        }
        public bool Delete(string deviceuid)
        {
            return dal.Delete(deviceuid);
        }
        public bool DeleteList(string deviceuidlist)
        {
            return dal.DeleteList(deviceuidlist);
        }
        public Model.BAS_DEVICE GetModel(string deviceuid)
        {
            return dal.GetModel(deviceuid);
        }
        public DataSet GetList(string strWhere)
        {
            return dal.GetList(strWhere);
        }
        public List<Model.BAS_DEVICE> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
        public List<Model.BAS_DEVICE> DataTableToList(DataTable dt)
        {
            List<Model.BAS_DEVICE> modelList = new List<Model.BAS_DEVICE>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                Model.BAS_DEVICE model;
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
