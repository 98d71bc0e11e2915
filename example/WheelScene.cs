using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>The wheel scene built in code: a wheel body driven by ExampleWheelController, whose motion-vector
/// renderer's material comes from a MaterialFactory; the caller disposes the factory when the run ends.</summary>
public static class WheelScene
{
    /// <summary>Declared by Shaders/WheelMotion.shader.</summary>
    public const string MotionShader = "Hidden/Wheel Motion";

    public static MaterialFactory Load()
    {
        var factory = new MaterialFactory();
        PlayerLoop.LoadScene(() =>
        {
            var wheel = new GameObject("Wheel", typeof(Rigidbody));
            var controller = wheel.AddComponent<ExampleWheelController>();
            controller.acceleration = 20f;
            var motion = new GameObject("MotionVectors");
            motion.transform.parent = wheel.transform;
            controller.motionVectorRenderer = motion.AddComponent<Renderer>();
            controller.motionVectorRenderer.material = factory.Get(MotionShader);
        });
        return factory;
    }
}
