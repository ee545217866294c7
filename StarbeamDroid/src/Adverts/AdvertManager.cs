// Stand-in for the ad network that the phone build shows its adverts through: ad services are not
// rebuilt here, so ShowAdvert shows nothing and at once raises AdvertCompleted, as a closed advert
// would, and the game moves on.
namespace Starbeam_Droid.Adverts
{
    public delegate void AdvertCompletedDelegate();

    public class AdvertManager
    {
        public event AdvertCompletedDelegate AdvertCompleted;

        public void ShowAdvert()
        {
            AdvertCompleted?.Invoke();
        }
    }
}
