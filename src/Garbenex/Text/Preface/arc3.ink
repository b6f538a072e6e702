== page1
Arc 3: Fracture.
The ship's council splits into three camps.
-> page2
== page2
Each camp asks the pilots to take its side.
-> page3
== page3
There is no neutral ground left on the ship.
-> cockpit
