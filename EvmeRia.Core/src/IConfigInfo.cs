namespace EvmeRia.Core
{
    /// <summary>
    /// 配置信息类的标记接口，ConfigHelper 用它读写 App_Data 下的配置文件
    /// </summary>
    public interface IConfigInfo
    {
    }
}
