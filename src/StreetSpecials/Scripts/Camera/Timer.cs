/// <summary>A span of time in seconds.</summary>
public class Timer
{
    private float duration;

    public Timer(float duration)
    {
        this.duration = duration;
    }
}
