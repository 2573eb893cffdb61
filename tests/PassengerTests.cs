/*
 * Follows passengers through station stops, faking collisions by sending trigger messages. Waiting
 * passengers walk into the train once it has stayed at a station long enough. The last passenger's
 * arrival ends boarding and restores the driving view. Drop passengers walk out after the end
 * station.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class PassengerTests
{
    [Fact]
    public void WaitingPassengerWalksToInTargetOnceBoardingStartsAndSits()
    {
        var level = Scene.Open(Scenes.Level);
        var station = level.game._stations[0].GetComponent<Collider>();
        var passenger = level.game._passangers[0].transform.GetChild(0).GetComponent<Passengers>();
        var agent = passenger.GetComponent<NavMeshAgent>();
        Assert.False(agent.enabled);
        // Staying in the station trigger for 4.2 s starts boarding. The passenger's NavMeshAgent,
        // which is off until then, is enabled and aimed at the in-target.
        Program.Play(4.2f, () => level.train.gameObject.SendMessage("OnTriggerStay", station));
        Assert.Equal("Walk", passenger.GetComponent<Animator>().state);
        Assert.True(agent.enabled);
        Assert.Equal(level.inTarget.transform.position, agent.destination);
        passenger.gameObject.SendMessage("OnTriggerEnter", level.inTarget);
        Assert.False(passenger.gameObject.activeSelf);
        Assert.True(passenger.isSit);
    }

    [Fact]
    public void LastPassengerEndsBoarding()
    {
        var level = Scene.Open(Scenes.Level);
        var train = level.train;
        var station = level.game._stations[0].GetComponent<Collider>();
        Program.Play(4.2f, () => train.gameObject.SendMessage("OnTriggerStay", station));
        var group = level.game._passangers[0].transform;
        // Only child 1, the last passenger, is sent to the in-target, yet child 0 is hidden too.
        // The train also leaves its boarding state: the stopped flag is set, the main camera is
        // back, and the slider and engine sound are re-enabled.
        group.GetChild(1).gameObject.SendMessage("OnTriggerEnter", level.inTarget);
        Assert.False(group.GetChild(0).gameObject.activeSelf);
        Assert.False(group.GetChild(1).gameObject.activeSelf);
        Assert.True(group.GetChild(1).GetComponent<LastPassenger>().isSit);
        Assert.True(train.trainStoped);
        Assert.True(train.mainCam.gameObject.activeSelf);
        Assert.False(train.frontCam.gameObject.activeSelf);
        Assert.False(train.train_Box.activeSelf);
        Assert.True(train.acceleration_slider.enabled);
        Assert.True(train.m_TrainSound.GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void DropPassengersWalkToOutTargetAfterLevelupAndIdleThere()
    {
        var level = Scene.Open(Scenes.Level);
        var end = level.game._stations[1];
        end.tag = "eStation";
        // Retagging the second station as "eStation" makes it the end stop. Staying there for 2.1
        // s starts the drop passengers walking to the out-target.
        Program.Play(2.1f, () => level.train.gameObject.SendMessage("OnTriggerStay", end.GetComponent<Collider>()));
        var dropper = level.game._dropPassengers.transform.GetChild(0).GetComponent<DropPassanger>();
        Assert.Equal("Walk", dropper.anim.state);
        Assert.Equal(level.outTarget.transform.position, dropper.GetComponent<NavMeshAgent>().destination);
        dropper.gameObject.SendMessage("OnTriggerEnter", level.outTarget);
        Assert.Equal("Idle", dropper.anim.state);
    }
}
