== ending ==
SYSTEM: Council vote recorded. Celestial Mechanics leads the landing.
SYSTEM: The engineers' plan goes ahead. New futures open; old ones close.
-> CELESTIALMECHANICS
