/*
 * Abstract ScriptableObject base holding a protected description for quiz data.
 */
using UnityEngine;

public abstract class QuizData : ScriptableObject {
	protected string description;
}
