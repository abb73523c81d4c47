/*
 * Tests each gameplay behaviour by building a small scene through Arena, driving simulated time
 * and keys through Host, and then checking object counts, velocities, fields and the log of sound
 * and music lines in Host.lines. Scenes and logs live in static Host state, so the constructor
 * resets it before every test and the assembly attribute runs the tests one after another. Timed
 * checks come in pairs, one just before and one just after the expected moment, so each duration
 * is pinned within a tenth of a second or so.
 */
using System.Linq;
using Cinemachine;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/jobs.md, each on a scene built as the example builds it, then the rules
// the jobs rest on.
public class JobTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this reset clears the scene, pressed keys and
    /// logged lines before every test.
    /// </summary>
    public JobTests() => Host.reset();

    /// <summary>
    /// Counts live objects with this exact name; spawned copies carry the "(Clone)" suffix that
    /// Instantiate adds.
    /// </summary>
    static int count(string name) => Host.scene.Count(g => g.name == name);
    /// <summary>
    /// Counts exact matches only, so a line that appears twice gives 2.
    /// </summary>
    static int heard(string line) => Host.lines.Count(l => l == line);
    static Vector2 velocity(GameObject g) => g.GetComponent<Rigidbody2D>().velocity;
    /// <summary>
    /// Identity rotation, used so instantiated prefabs start unturned.
    /// </summary>
    static Quaternion none => Quaternion.Euler(0, 0, 0);

    [Fact]
    public void arrows_turn_the_ship_200_degrees_a_second_and_thrust_along_its_facing()
    {
        player p = Arena.player1();
        Host.press(KeyCode.RightArrow);
        // Holding the right arrow for one second turns the ship by -200 degrees, which eulerAngles
        // reports as 360 - 200 = 160.
        Host.run(1);
        Host.release(KeyCode.RightArrow);
        Assert.Equal(160, p.transform.eulerAngles.z, 1);
        Host.press(KeyCode.UpArrow);
        Host.run(1);
        // After one second of thrust the velocity should be 50 units along the ship's up vector,
        // checked one axis at a time.
        Assert.Equal(50 * p.transform.up.x, velocity(p.gameObject).x, 1);
        Assert.Equal(50 * p.transform.up.y, velocity(p.gameObject).y, 1);
    }

    [Fact]
    public void holding_space_charges_a_dash_that_release_fires_along_the_facing()
    {
        player p = Arena.player1();
        Host.press(KeyCode.Space);
        Host.run(1);
        // One second of holding Space should raise speed to 25.
        Assert.Equal(25, p.speed);
        Host.release(KeyCode.Space);
        Host.step();
        Assert.Equal(20, velocity(p.gameObject).y, 2);
        Assert.Equal(new[] { "player1 plays dash" }, Host.lines);
        Assert.Equal(1, count("dash(Clone)"));
        // Firing should leave power at 0 and speed at 50.
        Assert.Equal((0f, 50f), (p.power, p.speed));
        // The dash effect should be gone within 0.2 s.
        Host.run(0.2f);
        Assert.Equal(0, count("dash(Clone)"));
    }

    [Fact]
    public void a_dash_charged_half_a_second_or_less_has_no_effect_or_sound()
    {
        player p = Arena.player1();
        Host.press(KeyCode.Space);
        // Charging for 0.4 s stays under the threshold, so the release leaves only the plain
        // velocity of 8 with no sound and no effect object.
        Host.run(0.4f);
        Host.release(KeyCode.Space);
        Host.step();
        Assert.Equal(8, velocity(p.gameObject).y, 2);
        Assert.Empty(Host.lines);
        Assert.Equal(0, count("dash(Clone)"));
    }

    [Fact]
    public void touching_an_enemy_knocks_it_back_a_powerup_raises_force_and_food_sounds()
    {
        player p = Arena.player1();
        // The three things are placed 1.2 units from the player on separate sides, so all three
        // overlap it on the first step.
        Rigidbody2D enemy = Arena.thing("enemy", "enemy", 1.2f, 0, 0.5f).AddComponent<Rigidbody2D>();
        Arena.thing("powerup", "powerup", 0, -1.2f, 0.5f);
        Arena.thing("food", "food", -1.2f, 0, 0.5f);
        Host.step();
        Assert.Equal(24, enemy.velocity.x, 2);
        Assert.Equal(true, p.GetComponent<Animator>().values["beattack"]);
        // The order of these lines is part of the check: hit, then powerup, then eat.
        Assert.Equal(new[] { "player1 plays hit", "player1 plays powerup", "player1 plays eat" }, Host.lines);
        Assert.Equal(200, p.force);
        // The powerup object should be removed once it is collected.
        Assert.Equal(0, count("powerup"));
    }

    [Fact]
    public void a_powerup_lasts_3_s_then_force_drops_to_5()
    {
        player p = Arena.player1();
        Arena.actor("powerup").transform.position = new Vector3(1.2f, 0, 0);
        // Force should still be 200 at 2.9 s and back to 5 at 3.1 s.
        Host.run(2.9f);
        Assert.Equal(200, p.force);
        Host.run(0.2f);
        Assert.Equal(5, p.force);
    }

    [Fact]
    public void leaving_the_arena_stops_input_and_sets_gameover()
    {
        Arena.background();
        player p = Arena.player1();
        // Starting at y = 29.5 and thrusting upward, the player should still be inside at 0.2 s
        // and outside by 0.3 s.
        p.transform.position = new Vector3(0, 29.5f, 0);
        Host.press(KeyCode.UpArrow);
        Host.run(0.2f);
        Assert.False(p.gameover);
        Host.run(0.1f);
        Assert.True(p.gameover);
        // After gameover the velocity is kept, and neither the right arrow nor anything else may
        // change it or the rotation.
        Vector2 v = velocity(p.gameObject);
        Host.press(KeyCode.RightArrow);
        Host.run(0.5f);
        Assert.Equal(v, velocity(p.gameObject));
        Assert.Equal(0, p.transform.eulerAngles.z);
    }

    [Fact]
    public void yuzu_wanders_at_its_speed_and_halts_10_s_after_a_touch()
    {
        GameObject y = Arena.actor("yuzu");
        // One short run is enough for the first wander velocity, whose magnitude should equal the
        // speed of 3.
        Host.run(0.04f);
        Vector2 first = velocity(y);
        Assert.Equal(3, first.magnitude, 3);
        Host.run(3);
        // Within 3 s the direction should have changed while the speed stays at 3.
        Assert.NotEqual(first, velocity(y));
        Assert.Equal(3, velocity(y).magnitude, 3);
        // An untagged thing dropped onto yuzu counts as a touch and should stop it at once.
        Arena.thing("rock", "Untagged", y.transform.position.x, y.transform.position.y, 0.5f);
        Host.step();
        Assert.Equal(Vector2.zero, velocity(y));
        // It should still be stopped at 9.9 s and moving again at 10.1 s.
        Host.run(9.9f);
        Assert.Equal(Vector2.zero, velocity(y));
        Host.run(0.2f);
        Assert.Equal(3, velocity(y).magnitude, 3);
    }

    [Fact]
    public void 内格小桃_chases_player1_and_a_missile_pushes_it_away_from_the_player()
    {
        Arena.player1();
        GameObject e = Arena.actor("内格小桃");
        Host.run(0.5f);
        // The sign of each velocity component is enough to tell the chase direction from the
        // push-back direction.
        Assert.True(velocity(e).x < 0 && velocity(e).y > 0);
        // The missile is placed on the enemy so they overlap on the next step, which should
        // reverse both velocity signs and set the behit flag.
        Arena.thing("missile", "missile", e.transform.position.x, e.transform.position.y, 1);
        Host.run(0.1f);
        Assert.True(velocity(e).x > 0 && velocity(e).y < 0);
        Assert.Equal(true, e.GetComponent<Animator>().values["behit"]);
    }

    [Fact]
    public void 内格小桃_shoves_the_player_and_is_removed_5_s_after_leaving_the_arena()
    {
        Arena.background();
        player p = Arena.player1();
        GameObject e = Arena.actor("内格小桃");
        // Placed one unit from the player, so the shove lands at once and sends the player left
        // faster than 20.
        e.transform.position = new Vector3(1, 0, 0);
        Host.run(0.04f);
        Assert.True(velocity(p.gameObject).x < -20);
        // Throwing it out at 100 units a second makes it leave the arena within 0.5 s, after which
        // ismove should be false.
        e.GetComponent<Rigidbody2D>().velocity = new Vector2(100, 0);
        Host.run(0.5f);
        Assert.False(e.GetComponent<内格小桃>().ismove);
        // Removal is checked on both sides of the 5 s mark: still present at 5.1 s in total, gone
        // by 5.5 s.
        Host.run(4.6f);
        Assert.Equal(1, count("内格小桃"));
        Host.run(0.4f);
        Assert.Equal(0, count("内格小桃"));
    }

    [Fact]
    public void 美游_wakes_at_the_players_touch_shoots_summons_its_team_and_leaves()
    {
        Arena.player1();
        GameObject b = Arena.actor("美游");
        // Untouched, 美游 should sit at (-8, -8, 0) after a second.
        Host.run(1);
        Assert.Equal(new Vector3(-8, -8, 0), b.transform.position);
        // Moving it 1.5 units above the player makes them touch on the next step, which shows the
        // sprite and logs the hit, wake and shot lines in this order.
        b.transform.position = new Vector3(0, 1.5f, 0);
        Host.step();
        Assert.True(b.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(new[] { "player1 plays hit", "美游 plays wake", "美游 plays shot" }, Host.lines);
        Assert.Equal(1, count("sparkle(Clone)"));
        // Timeline after waking: a second shot and one yuzu by 3 s, a second yuzu and one 内格小桃 by
        // 5 s, still present at 9.8 s and gone by 10.8 s.
        Host.run(3);
        Assert.Equal(2, heard("美游 plays shot"));
        Assert.Equal(1, count("yuzu(Clone)"));
        Host.run(2);
        Assert.Equal((2, 1), (count("yuzu(Clone)"), count("内格小桃(Clone)")));
        Host.run(4.8f);
        Assert.Equal(1, count("美游"));
        Host.run(1);
        Assert.Equal(0, count("美游"));
    }

    [Fact]
    public void 美游_stays_dormant_when_touched_without_teammembers()
    {
        Arena.player1();
        GameObject b = Arena.actor("美游");
        // With teammembers off, the same touch should only log the player's hit and leave 美游
        // dormant.
        b.GetComponent<美游>().teammembers = false;
        b.transform.position = new Vector3(0, 1.5f, 0);
        Host.run(1);
        Assert.False(b.GetComponent<美游>().ismove);
        Assert.Equal(new[] { "player1 plays hit" }, Host.lines);
    }

    [Fact]
    public void 宫子_chases_fires_8_shot_bursts_throws_cars_every_5_s_then_retreats()
    {
        player p = Arena.player1();
        // Both collisions are switched off so the boss and its shots cannot knock the player and
        // upset the distance and timing checks.
        Physics2D.IgnoreLayerCollision(Arena.playerlayer, Arena.bosslayer);
        Physics2D.IgnoreLayerCollision(Arena.playerlayer, Arena.shotlayer);
        GameObject b = Arena.actor("宫子");
        // By 1.56 s the boss should be within 17 units, with one burst of 8 shots and one throw.
        Host.run(1.56f);
        Assert.True(Vector3.Distance(b.transform.position, p.transform.position) < 17);
        Assert.Equal((8, 1), (heard("宫子 plays shot"), heard("宫子 plays throw")));
        Host.run(5);
        Assert.Equal(2, heard("宫子 plays throw"));
        // At 9.86 s it is still present with two throws; by 11.06 s it is gone.
        Host.run(3.3f);
        Assert.Equal((1, 2), (count("宫子"), heard("宫子 plays throw")));
        Host.run(1.2f);
        Assert.Equal(0, count("宫子"));
    }

    [Fact]
    public void a_boommercar_homes_on_player1_and_explodes_on_it_with_an_impulse()
    {
        player p = Arena.player1();
        // A bomb started five units to the right should reach the player within one second,
        // explode, and push the player left faster than 90.
        Object.Instantiate(Arena.bomb(), new Vector3(5, 0, 0), none);
        Host.run(1);
        Assert.Equal(0, count("bomb(Clone)"));
        Assert.Equal(1, count("explosion(Clone)"));
        Assert.True(velocity(p.gameObject).x < -90);
    }

    [Fact]
    public void a_boommercar_passes_untagged_things_and_is_gone_after_10_s()
    {
        Arena.player1();
        // With shots ignoring the player, the bomb can only meet the untagged wall placed on it,
        // which must not set it off.
        Physics2D.IgnoreLayerCollision(Arena.shotlayer, Arena.playerlayer);
        Object.Instantiate(Arena.bomb(), new Vector3(5, 0, 0), none);
        Arena.thing("wall", "Untagged", 5, 0, 1);
        // It should last until between 9.9 s and 10.1 s and vanish without an explosion.
        Host.run(9.9f);
        Assert.Equal(1, count("bomb(Clone)"));
        Host.run(0.2f);
        Assert.Equal((0, 0), (count("bomb(Clone)"), count("explosion(Clone)")));
    }

    [Fact]
    public void 空井咲_fires_10_bullet_volleys_and_throws_two_bombs_every_4_s()
    {
        Arena.player1();
        Physics2D.IgnoreLayerCollision(Arena.playerlayer, Arena.bosslayer);
        Physics2D.IgnoreLayerCollision(Arena.playerlayer, Arena.shotlayer);
        Arena.actor("空井咲");
        // Nothing spawns before 3.9 s; each attack at the 4 s interval adds 10 bullets and 2
        // bombs, so 20 and 4 by 9 s.
        Host.run(3.9f);
        Assert.Equal((0, 0), (count("bullet(Clone)"), count("bomb(Clone)")));
        Host.run(1.1f);
        Assert.Equal((10, 2), (count("bullet(Clone)"), count("bomb(Clone)")));
        Host.run(4);
        Assert.Equal((20, 4), (count("bullet(Clone)"), count("bomb(Clone)")));
        // The boss is still present at 10.1 s and gone by 20.1 s.
        Host.run(1.1f);
        Assert.Equal(1, count("空井咲"));
        Host.run(10);
        Assert.Equal(0, count("空井咲"));
    }

    [Fact]
    public void a_rabbit_bullet_pushes_a_body_by_power_and_is_destroyed_on_any_hit()
    {
        // One bullet overlaps the rigidbody target and the other the plain wall, so one step
        // checks both the push of 2.5 and that both bullets are destroyed.
        GameObject bullet = Arena.shot("bullet", Arena.shotlayer, Arena.bosslayer, 5);
        Rigidbody2D target = Arena.thing("target", "Untagged", 1, 0, 0.5f).AddComponent<Rigidbody2D>();
        Arena.thing("wall", "Untagged", 10, 0, 0.5f);
        Object.Instantiate(bullet, new Vector3(0.5f, 0, 0), none);
        Object.Instantiate(bullet, new Vector3(10, 0, 0), none);
        Host.step();
        Assert.Equal(2.5f, target.velocity.x, 3);
        Assert.Equal(0, count("bullet(Clone)"));
    }

    [Fact]
    public void the_launcher_marks_the_player_and_drops_missiles_from_20_above_for_3_s()
    {
        Arena.camera();
        Arena.player1().transform.position = new Vector3(3, 4, 0);
        Arena.actor("萌绘导弹发射器");
        // No missile by 1.3 s; the first appears on the next step.
        Host.run(1.3f);
        Assert.Equal(0, count("missile(Clone)"));
        Host.step();
        Transform missile = GameObject.Find("missile(Clone)").transform, range = GameObject.Find("range(Clone)").transform;
        // The missile appears 20 above the marked player position of (3, 4), pointing down, with a
        // range marker of scale 3 at (3, 4).
        Assert.Equal(new Vector3(3, 20 + 4, 0), missile.position);
        Assert.Equal(-1, missile.up.y, 3);
        Assert.Equal((new Vector3(3, 4, 0), 3f), (range.position, range.localScale.x));
        Host.run(1.7f);
        // By 3 s there should be six missiles and six markers and the launcher should be gone; a
        // second later three missiles remain.
        Assert.Equal((6, 6, 0), (count("missile(Clone)"), count("range(Clone)"), count("萌绘导弹发射器")));
        Host.run(1);
        Assert.Equal(3, count("missile(Clone)"));
    }

    [Fact]
    public void a_missile_flies_along_its_up_then_explodes_and_shakes_the_camera()
    {
        Arena.camera();
        // This quaternion normalises to 180 degrees about z, so the missile's up points straight
        // down.
        GameObject m = Object.Instantiate(Arena.missile(), new Vector3(0, 20, 0), new Quaternion(0, 0, 180, 0));
        Host.run(1);
        // At 10 units a second it falls from 20 to 10 in one second and reaches about 0 just after
        // 2 s, where it explodes.
        Assert.Equal(10, m.transform.position.y, 3);
        Host.run(1.02f);
        Assert.Equal(0, count("missile(Clone)"));
        Transform boom = GameObject.Find("explosion(Clone)").transform;
        // The explosion should have scale 0.5, sit at the missile's end point, log one camera
        // shake, and be gone within a second.
        Assert.Equal((0.5f, 0f), (boom.localScale.x, System.MathF.Round(boom.position.y)));
        Assert.Equal(new[] { "missile(Clone) shakes the camera" }, Host.lines);
        Host.run(1);
        Assert.Equal(0, count("explosion(Clone)"));
    }

    [Fact]
    public void the_statue_breaks_on_its_third_missile_leaving_the_beard_and_stopping_the_music()
    {
        Arena.build("切里诺雕像", "萌绘导弹发射器");
        // At 3.1 s the statue's index is 1; by 3.5 s the statue is gone, the beard lies at (0, 6,
        // 0) and track 0 has stopped once.
        Host.run(3.1f);
        Assert.Equal(1, GameObject.Find("切里诺雕像").GetComponent<切里诺雕像>().index);
        Host.run(0.4f);
        Assert.Equal(0, count("切里诺雕像"));
        Assert.Equal(new Vector3(0, 6, 0), GameObject.Find("beard(Clone)").transform.position);
        Assert.Equal(1, heard("audiomanager stops track0"));
    }

    [Fact]
    public void the_player_wears_the_beard_which_brings_the_escort_and_music_track_1()
    {
        Arena.audiomanager();
        player p = Arena.player1();
        GameObject beard = Object.Instantiate(Arena.beard(), new Vector3(0, 1, 0), none);
        Host.step();
        // After one step the beard should sit at the local offset (-0.3, 2.3) turned 180 degrees.
        Assert.Equal(new Vector3(-0.3f, 2.3f, 0), beard.transform.localPosition);
        Assert.Equal(180, beard.transform.localEulerAngles.z, 3);
        p.transform.position = new Vector3(5, 0, 0);
        // Moving the player to x = 5 moves the beard to 5 - 0.3 = 4.7, which shows it follows the
        // player.
        Assert.Equal(4.7f, beard.transform.position.x, 3);
        Assert.Equal(1, count("escort(Clone)"));
        Assert.Equal(1, heard("audiomanager plays track1"));
    }

    [Fact]
    public void the_escort_rides_player1_turned_45_degrees_and_fires_four_way_volleys()
    {
        Arena.audiomanager();
        player p = Arena.player1();
        p.transform.eulerAngles = new Vector3(0, 0, 30);
        GameObject e = Object.Instantiate(Arena.escort());
        Host.run(3.02f);
        // The escort should face the player's 30 degrees plus 45, that is 75.
        Assert.Equal(75, e.transform.eulerAngles.z, 3);
        GameObject[] flakes = Host.scene.Where(g => g.name == "flake(Clone)").ToArray();
        Assert.Equal(4, flakes.Length);
        Vector3 along = new Vector3(Mathf.Cos(75 / Mathf.Rad2Deg), Mathf.Sin(75 / Mathf.Rad2Deg), 0);
        // The first flake should start one unit along the 75 degree direction and fly along it at
        // 100.
        Assert.Equal(0, Vector3.Distance(flakes[0].transform.position, e.transform.position + along), 3);
        Assert.Equal(0, Vector3.Distance(velocity(flakes[0]), along * 100), 3);
        Host.run(2);
        // Four flakes per volley, so 20 volleys by 5.02 s give 80 flakes.
        Assert.Equal((80, 20), (count("flake(Clone)"), heard("escort(Clone) plays volley")));
    }

    [Fact]
    public void the_escort_leaves_after_103_s_and_sets_the_music_back_to_track_0()
    {
        Arena.audiomanager();
        Arena.player1();
        Object.Instantiate(Arena.escort());
        Host.run(102.9f);
        Assert.Equal(1, count("escort(Clone)"));
        Host.run(0.2f);
        Assert.Equal(0, count("escort(Clone)"));
        // Two plays of track 0: one when the audiomanager starts, as the next test shows, and one
        // when the escort leaves.
        Assert.Equal(2, heard("audiomanager plays track0"));
    }

    [Fact]
    public void the_audiomanager_plays_the_chosen_track_and_stops_it()
    {
        OneAudioManager music = Arena.audiomanager();
        // The first step should play track 0 before the calls change and stop the music.
        Host.step();
        music.changemusic(1);
        music.stopplay();
        Assert.Equal(new[] { "audiomanager plays track0", "audiomanager plays track1", "audiomanager stops track1" }, Host.lines);
    }

    [Fact]
    public void the_cameramanager_shakes_the_camera_from_the_given_source()
    {
        Arena.camera();
        var source = new GameObject("gun").AddComponent<CinemachineImpulseSource>();
        Host.step();
        // The shake line should name the source object that was passed in.
        cameramanager.instance.camerashake(source);
        Assert.Equal(new[] { "gun shakes the camera" }, Host.lines);
    }
}
