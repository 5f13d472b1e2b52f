/*
 * Runs a testblocksquash component through the engine at 60 steps a second for one second,
 * recording its position and scale each step. The object first moves in x toward its destination
 * without changing scale. On arrival it squashes, wider and flatter, then returns to unit scale at
 * the destination, and its state goes back to 0.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// testblocksquash, run as the engine runs a component that a scene puts on an object.
/// </summary>
public class TestBlockSquashTests : GameTest
{
	[Fact]
	public void Object_moves_to_its_destination_squashes_on_arrival_recovers_and_idles()
	{
		testblocksquash squash = new GameObject("block").AddComponent<testblocksquash>();
		squash.timeMul = 1;
		squash.moveSpeed = 300;
		squash.acceleration = 600;
		squash.squashSpeed = 2;
		squash.squashAmount = 0.2f;
		squash.destination = new Vector2(100, 0);
		List<Vector3> positions = new List<Vector3>();
		List<Vector3> scales = new List<Vector3>();
		Vector3 unsquashed = new Vector3(1, 1, 0);
		for (int i = 0; i < 60; i++)
		{
			Engine.Step(1f / 60);
			positions.Add(squash.transform.position);
			scales.Add(squash.transform.localScale);
		}

		int arrived = positions.FindIndex(p => p.x == 100);
		Assert.True(arrived > 2);
		// Zipping the list with itself shifted by one checks that x rises on every step before
		// arrival while y stays 0.
		Assert.All(positions.Take(arrived).Skip(1).Zip(positions), pair => Assert.True(pair.First.x > pair.Second.x && pair.First.y == 0));
		Assert.All(scales.Take(arrived), s => Assert.Equal(unsquashed, s));
		// The widest point is 1 + squashAmount = 1.2 in x, and y shrinks to 1 - 0.2 = 0.8.
		int peak = scales.FindIndex(s => Mathf.Approximately(s.x, 1.2f));
		Assert.True(peak > arrived);
		Assert.Equal(0.8f, scales[peak].y, 4);
		// At the peak, y is raised by 0.2 × 86 × 0.5 = 8.6.
		Assert.Equal(0.2f * 86 * 0.5f, positions[peak].y, 3);
		Assert.Equal(new Vector3(100, 0, 0), positions.Last());
		Assert.Equal(unsquashed, scales.Last());
		Assert.Equal(0, squash.state);
	}
}
