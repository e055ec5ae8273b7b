namespace Selnotec.Activity.Data
{
    /// <summary>
    /// 数据库类型分为读和写
    /// </summary>
    public enum DBType
    {
        /// <summary>
        /// 只读数据库
        /// </summary>
        ReadOnly = 0,
        /// <summary>
        /// 只写数据库
        /// </summary>
        CanWrite = 1
    }
}
