/*
 * Traces a straight grid line between two cells of the current level, stepping cell by cell in
 * Bresenham style, and returns where a shot along that line stops. Cells are indexed row-major
 * (index = y × width + x). The path is written into the static trace array, with its length in the
 * static distance, so callers read both after cast returns. Solid cells, line-of-sight blockers,
 * characters, objects and a maximum distance can each end the trace early.
 */
using UnityEngine;


/**
 * 子彈發射器，用來檢查物件是否有 line of sight
 */
public class Ballistica {

	/**
	 * 追蹤點列，初始數值用Mathf.Max(width, height)當最大數來當初始化
	 */
	public static int[] trace;
	public static int distance;

	/**
	 * 訂定發射起點(from)、目標(to)
	 */
	public static int cast( int from, int to, int targetDistance, bool keepFlying, bool hitChars, bool blockByObjs = false ) {
		
		// trace is sized from the larger level dimension. The path writes at most one entry per
		// step along the major axis, plus the start.
		if(trace == null || trace.Length != World.instance.getLevel().length()) {
			trace = new int[Mathf.Max(World.instance.getLevel().width(), World.instance.getLevel().height())];
		}
		
		int x1 = from % World.instance.getLevel().width(), 
			x2 = to % World.instance.getLevel().width();
		
		int y1 = from / World.instance.getLevel().width(),
			y2 = to / World.instance.getLevel().width();
		
		int dx = x2 - x1;
		int dy = y2 - y1;
		
		int stepX = dx > 0 ? 1 : -1;
		int stepY = dy > 0 ? 1 : -1;
		
		dx = Mathf.Abs(dx);
		dy = Mathf.Abs(dy);
		
		int stepA, stepB, dA, dB;
		// Steps along the longer axis every iteration and moves along the shorter one when the
		// error term overflows. Example with width 10 from cell 0 to cell 24 (x 4, y 2): cells 11,
		// 12, 23, 24.
		if (dx > dy) {
			stepA = stepX;
			stepB = stepY * World.instance.getLevel().width();
			dA = dx;
			dB = dy;
		} else {
			stepA = stepY * World.instance.getLevel().width();
			stepB = stepX;
			dA = dy;
			dB = dx;
		}
		
		distance = 1;
		trace[0] = from;
		
		int cell = from;
		// Starting the error at half the major distance centres the rounding, so the line is
		// symmetric about the ideal path.
		int err = dA / 2;
		// With keepFlying, reaching the target does not stop the loop; only a blocking cell or
		// targetDistance ends it.
		while (cell != to || keepFlying) {
			cell += stepA;
			err += dB;
			if (err >= dA) {
				err -= dA;
				cell += stepB;
			}
			
			trace[distance++] = cell;
			
			LevelCell m = World.instance.getLevel().map[cell];
			
			if(!m.passable && !m.avoid && !m.pit) {
				// A solid cell is dropped from the path, and the cell just before it is returned
				// as the stopping point.
				return trace[--distance - 1];
			} else {
				if ( m.losBlocking || (hitChars && World.instance.findActor(cell) != null) ) {	
					// A line-of-sight blocker or a character (when hitChars is set) counts as hit,
					// so that cell itself is returned.
					return cell;
				} else if ( blockByObjs && World.instance.findInCell<BaseObject>(cell) ) {
					// A blocking object stops the shot in front of it, like a wall.
					return trace[--distance - 1];
				}
				
				if (targetDistance > 0 && distance >= targetDistance) {
					// The range limit counts the start cell, and the current cell is returned as
					// the end point.
					return trace[--distance];
				}
			}
		}
		// Only reached when the target is hit without keepFlying. It appends the target a second
		// time and bumps distance.
		trace[ distance++ ] = cell;
		
		return to;
	}
	
}
