using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void J11_ElementReacts()
    {
        GameObject flower = new GameObject("Flower");
        Animator animator = flower.AddComponent<Animator>();
        animator.exits["NeutralFromHappy"] = "Neutral";
        animator.Play("Neutral");
        Element element = flower.AddComponent<Element>();
        element.anim = animator;
        element.upAudioClips = new AudioClip("flowerHappy");
        flower.SendMessage("Start");
        Time.deltaTime = 0.5f;

        element.activateAction(2, 1);
        Assert.Equal("GoHappy", animator.state);
        Assert.True(element.isBusy());
        for (int frame = 0; frame < 4; frame++)
        {
            flower.SendMessage("Update");
            Assert.Equal("GoHappy", animator.state);
        }
        flower.SendMessage("Update");
        Assert.Equal("NeutralFromHappy", animator.state);
        Assert.False(element.isBusy());
        flower.SendMessage("Update");
        Assert.Equal("Neutral", animator.state);
    }
}
