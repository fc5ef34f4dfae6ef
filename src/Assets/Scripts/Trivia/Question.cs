/*
 * Data holder for a trivia question, with its item id and a boolean correct answer.
 */
namespace Assets.Scripts.Trivia
{
    public class Question
    {
        public int id { get; set; }
        public bool correctAnswer { get; set; }
        public int itemId { get; set; }
        public string question { get; set; }
    }
}
