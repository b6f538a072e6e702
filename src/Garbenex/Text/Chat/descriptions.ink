== EUROPA_CHAT_DESC ==
Europa runs command from the bridge. Calm, exact and always watching the clock.
-> next
== MARS_CHAT_DESC ==
Mars keeps the pilots flying. Loud, loyal and short on patience.
-> next
== MERCURY_CHAT_DESC ==
Mercury holds the bridge watch. Quick with a joke and quicker with a report.
-> next
== LT_CHAT_DESC ==
Luna-Terra, the pilot from the inner colonies.
-> next
== PLUTO_CHAT_DESC ==
Pluto, the pilot from the far stations.
-> next
== SATURN_CHAT_DESC ==
Saturn, the pilot from the ring yards.
-> next
