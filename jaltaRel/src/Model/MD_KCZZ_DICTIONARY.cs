/*
 * Holds a parent code and name alongside a child code, name and description, an ordering number
 * and a class number, and can also carry an update flag and references to a file object and a file
 * body object. Every member is a plain get/set property with no logic linking one value to
 * another.
 */
using System;

namespace jaltaRel.Model
{
    [Serializable]
  public class MD_KCZZ_DICTIONARY
    {
      /// <summary>
      /// Defaults to false and nothing in the class sets it, so its meaning comes from the code
      /// that assigns IsUpdate.
      /// </summary>
      private bool isUpdate;
      /// <summary>
      /// This and m_binFileBody start null and stay null until assigned, so readers of BinFile and
      /// BinFileBody must allow for null; when the entry is serialized, any referenced object is
      /// serialized with it, which requires its type to be serializable too.
      /// </summary>
      private ADP_SYSBINFILE m_binFile;
      private ADP_SYSBINFILEBODY m_binFileBody;
      private string _na_child_desc="";

      public string NA_CHILD_DESC
      {
          get { return _na_child_desc; }
          set { _na_child_desc = value; }
      }
      private string _id_parent_code="";

      public string ID_PARENT_CODE
      {
          get { return _id_parent_code; }
          set { _id_parent_code = value; }
      }
      private string _na_parent_name="";

      public string NA_PARENT_NAME
      {
          get { return _na_parent_name; }
          set { _na_parent_name = value; }
      }

      private string _id_child_code="";

      public string ID_CHILD_CODE
      {
          get { return _id_child_code; }
          set { _id_child_code = value; }
      }
      private string _na_child_name="";

      public string NA_CHILD_NAME
      {
          get { return _na_child_name; }
          set { _na_child_name = value; }
      }
      /// <summary>
      /// Defaults to 0, so entries whose order was never set all share the same value and sorting
      /// on it alone cannot separate them.
      /// </summary>
      private int _displayorder = 0;

      public int displayorder
      {
          get { return _displayorder; }
          set { _displayorder = value; }
      }
      private int _child_class = 0;
      public int Child_Class
      {
          get { return _child_class; }
          set { _child_class = value; }
      }
	
      public bool IsUpdate
      {
          get { return isUpdate; }
          set { isUpdate = value; }
      }

      public ADP_SYSBINFILE BinFile
      {
          get { return m_binFile; }
          set { m_binFile = value; }
      }

      public ADP_SYSBINFILEBODY BinFileBody
      {
          get { return m_binFileBody; }
          set { m_binFileBody = value; }
      }

    }
}
