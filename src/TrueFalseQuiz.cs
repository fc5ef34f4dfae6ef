/// <summary>
/// Adds no members to Quiz. Only the type distinguishes it.
/// </summary>
public class TrueFalseQuiz : Quiz
{
}
