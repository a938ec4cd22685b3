using App.CadWrappers;
using Xunit;

namespace Tests
{
	public class ModelTests
	{
		[Fact]
		public void IntWordUnionSplitsAnIntIntoItsTwoWords()
		{
			IntWordUnion union = new IntWordUnion(0x00020001);
			Assert.Equal(1, union.word0);
			Assert.Equal(2, union.word1);
		}
	}
}
