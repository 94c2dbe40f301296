// Stand-in for MaterialDesignExtensions.Model.StepTitleHeader (package MaterialDesignExtensions, not served):
// the title of a step; shows as its FirstLevelTitle.
namespace MaterialDesignExtensions.Model
{
    public class StepTitleHeader
    {
        public string FirstLevelTitle { get; set; }

        public override string ToString() => FirstLevelTitle;
    }
}
