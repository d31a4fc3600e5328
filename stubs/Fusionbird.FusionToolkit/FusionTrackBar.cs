// Stand-in for Fusionbird.FusionToolkit's FusionTrackBar: a plain WinForms TrackBar, which provides every member the designer uses.
namespace Fusionbird.FusionToolkit.FusionTrackBar
{
    public class FusionTrackBar : System.Windows.Forms.TrackBar
    {
    }
}
