using UnityEngine;
using Xunit;

public class AmbientTests : GameTest
{
    [Fact]
    public void J126_AxisRotSpinsAtItsSpeed()
    {
        var rot = Add<AxisRot>("gear");
        rot.axis = Vector3.forward;
        rot.speed = 90f;
        UnityHost.Seconds(1f);
        Assert.Equal(90f, rot.transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void J140_BillboardFacesTheMainCamera()
    {
        MainCamera(new Vector3(0, 0, -10));
        var board = Add<Billboard>("board", new Vector3(5, 0, 0));
        UnityHost.Frame();
        Vector3 toCamera = (Camera.main.transform.position - board.transform.position).normalized;
        Assert.True(Vector3.Dot(board.transform.forward, toCamera) > 0.999f);
    }
}
