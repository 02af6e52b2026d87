/*
 * Carries global parameter values, a text identifier and one version string, both empty by default
 * and stored without checks.
 */
using System;

namespace jaltaRel.Model
{
    [Serializable]
  public class MGR_GLBPARA
    {
      private string _glbparauid="";

      public string GlbParaUID
      {
          get { return _glbparauid; }
          set { _glbparauid = value; }
      }
      private string _acceptbaopanver="";
      /// <summary>
      /// 验收报盘版本
      /// </summary>
      public string AcceptBaopanVer
      {
          get { return _acceptbaopanver; }
          set { _acceptbaopanver = value; }
      }
    }
}
