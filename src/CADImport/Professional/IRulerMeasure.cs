using System.Collections.Generic;

namespace CADImport.Professional
{
	/// <summary>
	/// What a measuring ruler gives: the segment measured, in drawing units rounded to the
	/// ruler's precision, and the texts of its measures.
	/// </summary>
	public interface IRulerMeasure
	{
		bool IsFinished { get; }

		double GetOriginDistance();

		decimal GetDistance();

		decimal GetAngle();

		decimal GetDeltaX();

		decimal GetDeltaY();

		decimal GetCurrentX();

		decimal GetCurrentY();

		List<string> GetCurrentRulerMeasures();

		List<List<string>> GetAllMeasures();

		string GetCurrentSegmentMeasures();
	}
}
