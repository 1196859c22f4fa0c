namespace SQLHelper
{
    /// <summary>
    /// K3数据库操作：与 ClsCN 相同，连接取自配置文件的 ClsCNK3 项
    /// </summary>
    public class ClsCNK3 : ClsCN
    {
        public ClsCNK3() : base("ClsCNK3")
        {
        }
    }
}
