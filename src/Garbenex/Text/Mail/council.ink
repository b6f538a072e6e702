== council
Subject: Council session
From: Ship Council
To: All crew
The council meets tonight. Each faction will present its plan for landfall.
-> cockpit
