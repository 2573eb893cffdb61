/*
 * Exercises the train controller by setting its sliders and fields and by faking trigger contacts.
 * It covers slider-driven target speeds and the speed label, the junction turn button, station
 * stops and their counter, early departure, the end station, and the fall and warning triggers.
 * Many checks bracket a delay by asserting just before and just after it, so changing those delays
 * breaks them.
 */
using UnityEngine;
using Xunit;

public class TrainTests
{
    [Fact]
    public void SlidersSetEveryTracksTargetsAndTheSpeedLabel()
    {
        var train = Scene.Open(Scenes.Level).train;
        train.acceleration_slider.value = 0.5f;
        train.brack_slider.value = 0.5f;
        Host.Frame(0.02f);
        // With both sliders at 0.5, each track's acceleration target goes from 15.01 to 15.02
        // across two 0.02 s frames. Meanwhile the brake target sits at 7.
        Assert.All(train._track, track => Assert.Equal(15.01f, track.acceleration.targetSpeed, 4));
        Host.Frame(0.02f);
        Assert.All(train._track, track => Assert.Equal(15.02f, track.acceleration.targetSpeed, 4));
        Assert.All(train._track, track => Assert.Equal(7, track.brakes.targetSpeed));
        Assert.Equal("45 kmp", train.speed.text);
        Assert.Equal(0.5f, train.acc_img.fillAmount);
        Assert.Equal(0.5f, train.brak_img.fillAmount);
        Assert.True(train.m_TrainSound.GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void SpeedIsCappedAndTheBrakeOffsetDropsTwoSecondsAfterTheBrakeIsReleased()
    {
        var train = Scene.Open(Scenes.Level).train;
        // At full throttle with AccelerationSpeed 50, the target is held at 40 and the label reads
        // "100 kmp". A brake of just 0.05 then shows "0 kmp".
        train.AccelerationSpeed = 50;
        train.acceleration_slider.value = 1;
        train.brack_slider.value = 0.5f;
        Host.Frame(0.02f);
        Assert.All(train._track, track => Assert.Equal(40, track.acceleration.targetSpeed));
        Assert.Equal("100 kmp", train.speed.text);
        train.brack_slider.value = 0.05f;
        Host.Frame(0.02f);
        Assert.Equal("0 kmp", train.speed.text);
        // After the brake is released, the brake target stays at 2 until somewhere between 1.9 s
        // and 2.1 s.
        train.brack_slider.value = 0;
        train.AccelerationSpeed = 30;
        Program.Play(1.9f);
        Assert.All(train._track, track => Assert.Equal(2, track.brakes.targetSpeed));
        Program.Play(0.2f);
        Assert.All(train._track, track => Assert.Equal(0, track.brakes.targetSpeed));
    }

    [Fact]
    public void TurnButtonSwitchesTheJunction()
    {
        var level = Scene.Open(Scenes.Level);
        var train = level.train;
        // Putting the cart on this track shows the turn button. Check_NextTrack then plays the
        // turn sound and points the track at _NextTracks[0].
        var junction = train._CruntTrack[0];
        level.cart._currentTrack = junction;
        Host.Frame(0.02f);
        Assert.True(train.turn.gameObject.activeSelf);
        train.Check_NextTrack();
        Assert.Contains("sound: train turn", Host.records);
        Assert.Same(train._NextTracks[0], junction._nextTrack);
        // With the cart on the new track, the button stays up for about 2 s.
        level.cart._currentTrack = junction._nextTrack;
        Program.Play(1.9f);
        Assert.True(train.turn.gameObject.activeSelf);
        Program.Play(0.2f);
        Assert.False(train.turn.gameObject.activeSelf);
    }

    [Fact]
    public void StationStopsBoardEachGroupAndTheLastRequiredStopRetagsTheStations()
    {
        var level = Scene.Open(Scenes.Level, 2);
        var train = level.train;
        var game = level.game;
        // Staying 4.2 s fills the bar to 1 and switches to the boarding view with driving
        // disabled. After the last passenger boards and the train leaves, the counter is index + 1
        // and the bar is empty.
        void Stop(int index)
        {
            var station = game._stations[index].GetComponent<Collider>();
            Program.Play(4.2f, () => train.gameObject.SendMessage("OnTriggerStay", station));
            Assert.Equal(1, train.p_bar.fillAmount);
            Assert.True(train.frontCam.gameObject.activeSelf);
            Assert.True(train.train_Box.activeSelf);
            Assert.False(train.acceleration_slider.enabled);
            Assert.False(train.m_TrainSound.GetComponent<AudioSource>().enabled);
            Assert.True(game._passangers[index].transform.GetChild(0).GetComponent<Passengers>().timeToSit);
            game._passangers[index].transform.GetChild(1).gameObject.SendMessage("OnTriggerEnter", level.inTarget);
            train.gameObject.SendMessage("OnTriggerExit", station);
            Assert.Equal(index + 1, train.counter);
            Assert.Equal(0, train.p_bar.fillAmount);
        }
        // A single frame in a station adds 0.005 to the bar.
        train.gameObject.SendMessage("OnTriggerStay", game._stations[0].GetComponent<Collider>());
        Assert.Equal(0.005f, train.p_bar.fillAmount);
        Stop(0);
        Assert.True(game._passangers[1].activeSelf);
        Assert.Equal("Station", game._stations[1].tag);
        Stop(1);
        // Only the last required stop retags every station as "eStation", and no penalty is set.
        Assert.All(game._stations, station => Assert.Equal("eStation", station.tag));
        Assert.False(train.stationLeft);
    }

    [Fact]
    public void LeavingAStationEarlySetsThePenaltyAndSwapsTheWaitingGroup()
    {
        var level = Scene.Open(Scenes.Level);
        var train = level.train;
        var game = level.game;
        var station = game._stations[0].GetComponent<Collider>();
        // Leaving after 1 s counts no stop and sets the penalty. It also swaps in the next group
        // and shows the warning for about 2 s.
        Program.Play(1, () => train.gameObject.SendMessage("OnTriggerStay", station));
        train.gameObject.SendMessage("OnTriggerExit", station);
        Assert.True(train.stationLeft);
        Assert.Equal(0, train.counter);
        Assert.Equal(0, train.p_bar.fillAmount);
        Assert.False(game._passangers[0].activeSelf);
        Assert.True(game._passangers[1].activeSelf);
        Assert.True(train.stationMis_warnig.gameObject.activeSelf);
        Assert.Contains("sound: warning", Host.records);
        Program.Play(2.1f);
        Assert.False(train.stationMis_warnig.gameObject.activeSelf);
    }

    [Fact]
    public void EndStationFreezesTheTrainAndRaisesLevelup()
    {
        var level = Scene.Open(Scenes.Level);
        var train = level.train;
        var end = level.game._stations[1];
        end.tag = "eStation";
        train.acceleration_slider.value = 0.5f;
        Host.Frame(0.02f);
        // The end station at once freezes the rigidbody, zeroes both target speeds and sets
        // levelup, while the drop passengers appear only after about 2 s.
        train.gameObject.SendMessage("OnTriggerStay", end.GetComponent<Collider>());
        Assert.Equal(RigidbodyConstraints.FreezeAll, train.GetComponent<Rigidbody>().constraints);
        Assert.All(train._track, track => Assert.Equal(0, track.acceleration.targetSpeed));
        Assert.All(train._track, track => Assert.Equal(0, track.brakes.targetSpeed));
        Assert.Equal(0.005f, train.p_bar.fillAmount);
        Assert.True(train.levelup);
        Program.Play(1.9f, () => train.gameObject.SendMessage("OnTriggerStay", end.GetComponent<Collider>()));
        Assert.False(level.game._dropPassengers.activeSelf);
        Program.Play(0.2f);
        Assert.True(level.game._dropPassengers.activeSelf);
    }

    [Fact]
    public void FallFailsTheLevelAndWarningShowsTheSpeedWarning()
    {
        var level = Scene.Open(Scenes.Level);
        var train = level.train;
        train.gameObject.SendMessage("OnTriggerEnter", level.warning);
        Assert.True(train.speed_Warning.gameObject.activeSelf);
        Assert.Contains("sound: warning", Host.records);
        Program.Play(2.1f);
        Assert.False(train.speed_Warning.gameObject.activeSelf);
        // The turn button is switched on so that the fall can be seen to hide it.
        train.turn.gameObject.SetActive(true);
        train.gameObject.SendMessage("OnTriggerEnter", level.fall);
        Assert.False(train.canControll);
        Assert.False(train.turn.gameObject.activeSelf);
        Assert.False(train.acceleration_slider.enabled);
        Assert.Equal("0 kmp", train.speed.text);
        Program.Play(1.1f);
        Assert.True(level.game.explosion.activeSelf);
    }

    [Fact]
    public void FallIsHarmlessOnceEveryTrackLeadsOn()
    {
        var level = Scene.Open(Scenes.Level);
        // Once the junction has been switched, the fall trigger leaves control on and no explosion
        // follows.
        level.cart._currentTrack = level.train._CruntTrack[0];
        level.train.Check_NextTrack();
        level.train.gameObject.SendMessage("OnTriggerEnter", level.fall);
        Assert.True(level.train.canControll);
        Program.Play(1.1f);
        Assert.False(level.game.explosion.activeSelf);
    }
}
