/// <summary>상호작용 힌트 표시 방식: Z키 힌트 또는 말풍선.</summary>
public enum InteractionHintType
{
    Key,
    SpeechBubble
}
