namespace talreRel.Utils
{
    /// <summary>
    /// 校验规则字段（ADP_CHECKRULE.ColName，即 BAS_ORG 的列名）
    /// </summary>
    public enum RuleFiledEnum
    {
        LinkManCertNo,
        LinkManMail
    }
}
