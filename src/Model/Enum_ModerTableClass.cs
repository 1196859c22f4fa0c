namespace Model
{
    /// <summary>
    /// 单据表名
    /// </summary>
    public enum Enum_ModerTableClass
    {
        CB_ChangeMoneyBillMain
    }
}
