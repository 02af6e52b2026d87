namespace talreRel.AppMain
{
    /// <summary>
    /// SQDJEnum and SQLXEnum start at 1, so an unset field (value 0) names no grade or type.
    /// </summary>
    public class AppEnum
    {
        /// <summary>
        /// DisplayValue
        /// </summary>
        public enum SQDJEnum
        {
            /// <summary>
            /// 甲级
            /// </summary>
            JIAJI = 1,
            /// <summary>
            /// 乙级
            /// </summary>
            YIJI = 2,
            /// <summary>
            /// 丙级
            /// </summary>
            BINGJI = 3,
        }

        /// <summary>
        /// DisplayValue
        /// </summary>
        public enum SQLXEnum
        {
            /// <summary>
            /// 新设
            /// </summary>
            XINSHE = 1,
            /// <summary>
            /// 延续
            /// </summary>
            YANXU = 2,
            /// <summary>
            /// 变更
            /// </summary>
            BIANGENG = 3,
            /// <summary>
            /// 补证
            /// </summary>
            BUZHENG = 4,
            /// <summary>
            /// 注销
            /// </summary>
            ZHUXIAO = 5,
        }
        public enum AuthTypeEnum
        {
            /// <summary>
            /// Zero is the default value, so an unassigned category reads as NULL.
            /// </summary>
            NULL = 0,
            //评估
            PINGGU = 1,
            //勘察
            KANCHA = 2,
            //设计
            SHEJI = 3,
            //施工图审查
            SHIGONG = 4,
            //监理
            JIANLI = 5,
        }


        public enum DBRecoveryTypeEnum
        {
            /// <summary>
            /// Zero is the default, so an unassigned restore mode reads as NULL.
            /// </summary>
            NULL = 0,
            //清空库
            Clear = 1,
            //累加库
            Add = 2
        }
    }
}
