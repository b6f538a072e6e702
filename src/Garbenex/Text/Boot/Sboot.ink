== boot ==
SYSTEM: Frame S-9 waking. Pilot link established.
SATURN: Diagnostics green. Memory... patchy.
MERCURY: Saturn, the bridge sees you. One solo sortie before the real work starts.
SATURN: Understood. Launching.
-> Salone
