== boot ==
SYSTEM: Frame P-3 waking. Pilot link established.
PLUTO: About time somebody switched the lights on.
MARS: Pluto, welcome back. Take your frame out alone first and get a feel for it.
PLUTO: Alone is how I like it.
-> Palone
