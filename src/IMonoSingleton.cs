/// <summary>MonoSingleton에 등록될 때 한 번 호출되는 초기화.</summary>
public interface IMonoSingleton
{
    void Initialize();
}
