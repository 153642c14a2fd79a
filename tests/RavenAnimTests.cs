using UnityEngine;
using Xunit;

public class RavenAnimTests : GameTest
{
    [Fact]
    public void J117_TheHubRavenTakesItsFlightPoseInTheAirAndItsIdlePoseOnceLanded()
    {
        var prefab = UnityHost.Prefab("Raven");
        prefab.AddComponent<BoxCollider>();
        prefab.AddComponent<FaceCenter>();
        var puppet = new GameObject("puppet");
        puppet.transform.SetParent(prefab.transform, false);
        puppet.AddComponent<Puppet2D_GlobalControl>();
        puppet.AddComponent<Raven>();
        puppet.AddComponent<RavenAnim>().wingFingers = new Raven_Fingers[0];
        new GameObject("wing").transform.SetParent(puppet.transform, false);

        var hub = Make("HubRaven");
        hub.SetActive(false);
        var engine = hub.AddComponent<RavenEngine>();
        engine.ravenPrefab = prefab;
        engine.landingSpotGroup = Make("spots").transform;
        engine.coolSpots = new[] { new Vector3(0, 10, 50) };
        engine.landingSpots = new[] { new Vector3(0, 10, 50), new Vector3(50, 10, 0) };
        engine.landing = engine.starting = engine.landingAngle = engine.startingAngle = new AnimationCurve();
        hub.SetActive(true);
        // the wing's pose is given on the instance: the stand-in's Instantiate does not remap references inside serialized classes
        var anim = engine.anim;
        anim.bones = new[] { new RavenAnim.BonePose { bone = anim.transform.GetChild(0), idle = 0, flight = 40, land = -20, pick = 10 } };

        UnityHost.Seconds(1);
        Assert.Equal(1f, anim.flying, 3);
        Assert.Equal(40f, anim.transform.GetChild(0).localEulerAngles.z, 1);

        UnityHost.Seconds(4);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.name == "raven_landing");
        Assert.Equal(0f, anim.flying, 3);
        Assert.Equal(0f, anim.landing, 3);
        Assert.Equal(0f, anim.transform.GetChild(0).localEulerAngles.z, 1);
    }
}
