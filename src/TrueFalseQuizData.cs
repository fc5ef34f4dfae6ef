using System;
using Object = System.Object;
using Random = System.Random;

/// <summary>
/// A quiz item answered true or false; descriptionIsTrue holds the answer.
/// </summary>
public class TrueFalseQuizData : QuizData
{
    /// <summary>
    /// if description is true, descriptionIsTrue = True
    /// if description is false, descriptionIsTrue = False
    /// </summary>
    private bool descriptionIsTrue;
}
