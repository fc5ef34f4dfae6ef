/// <summary>
/// A Quiz variant whose StartQuiz coroutine finishes immediately without doing anything.
/// </summary>
public class TrueFalseQuiz : Quiz
{
    protected override System.Collections.IEnumerator StartQuiz() { yield break; }
}
