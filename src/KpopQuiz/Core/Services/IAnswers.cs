using System.Collections.Generic;

namespace KpopQuiz.Core.Services
{
	public interface IAnswers
	{
		/// <summary>The answer of each question by level name and number (level1_1), as a list of words.</summary>
		Dictionary<string, List<string>> AllAnswers { get; }
		/// <summary>How many letter tiles a question shows.</summary>
		int TextViewCount { get; }
	}
}
