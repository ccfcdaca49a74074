namespace Loader
{
    /// <summary>
    /// 数据读取接口：每次返回一个组码/值对，读完返回null
    /// </summary>
    public interface ILoader
    {
        Property Next();
    }
}
