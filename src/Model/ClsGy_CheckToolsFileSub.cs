namespace Model
{
    /// <summary>
    /// 检具档案表体
    /// </summary>
    public class ClsGy_CheckToolsFileSub
    {
    }
}
